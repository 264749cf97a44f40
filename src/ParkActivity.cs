/*
 * Base for park activities that hold a capped list of characters. AddCharacter refuses once the
 * count reaches nb_maxCharacters, and subclasses must implement CanCancelCharacter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SytaVex
{
    public abstract class ParkActivity : MonoBehaviour
    {
        protected List<ParkCharacter> characters = new List<ParkCharacter>();
        /// <summary>
        /// Defaults to 0 unless a subclass sets it, in which case IsFull is always true.
        /// </summary>
        protected int nb_maxCharacters;

        public Park park { get; set; }

        public virtual bool AddCharacter(ParkCharacter character)
        {
            if(!IsFull())
            {
                characters.Add(character);
                return true;
            }

            return false;
        }

        public virtual void RemoveCharacter(ParkCharacter character)
        {
            characters.Remove(character);
        }

        public virtual bool IsFull()
        {
            return characters.Count >= nb_maxCharacters;
        }

        public abstract bool CanCancelCharacter(ParkCharacter pc);
    }
}
