/*
 * Collects park map elements without duplicates; BuildMap rebuilds the navigation mesh of each
 * element that reports itself active, while inactive ones stay registered but are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SytaVex
{
    public class DynamicNavMeshBaker : MonoBehaviour
    {
        public List<ParkMapElement> mapElements = new List<ParkMapElement>();

        public void AddMapElement(ParkMapElement parkMapElement)
        {
            if(!mapElements.Contains(parkMapElement))
            {
                mapElements.Add(parkMapElement);
            }
        }

        public void BuildMap()
        {
            foreach(ParkMapElement pme in mapElements)
            {
                if(pme.IsActive())
                    pme.navMeshSurface.BuildNavMesh();
            }
        }
    }
}
