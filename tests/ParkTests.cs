/*
 * Checks the park scene: buying cells, adding rides and visitors, riders and queues, the diamonds
 * visitors drop, and the camera. OpenPark sets the saved level, diamonds and challenge progress
 * before entering, because the park's gates read them there. Cell looks up a map cell by its x and
 * z. TapSpot zooms out and taps a named child of a cell. RideStarted and JoinFrom set up a
 * turnstile or seesaw ride and time a second visitor against its end. Leaving and reopening the
 * park shows that it is rebuilt from its save.
 */
using System;
using System.Linq;
using SytaVex.Host;
using UnityEngine;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// The park: ground, rides, visitors, diamonds and the view, saved and rebuilt.
    /// </summary>
    public class ParkTests : IDisposable
    {
        public void Dispose()
        {
            Engine.Clear();
        }

        /// <summary>
        /// Each NextLevel adds one from level 1, so level 40 takes 39 calls.
        /// </summary>
        static Park OpenPark(int level = 1, int diamonds = 0, int challenge = 0)
        {
            var park = World.Start().park;
            for (int i = 1; i < level; i++) DataManager.NextLevel();
            DataManager.AddDiamonds(diamonds);
            DataManager.SetNumChallenge(challenge);
            World.Type("click bPark", "wait 1");
            return park;
        }

        /// <summary>
        /// First throws if there is no cell at (x, z), so a call also checks that the cell exists.
        /// </summary>
        static ParkMapElement Cell(Park park, int x, int z) => park.GetParkMapElements().First(c => c.info.x == x && c.info.z == z);

        /// <summary>Taps a cell's spot as seen from a camera zoomed out to see it.</summary>
        static string TapSpot(ParkMapElement cell, string spot)
        {
            var path = Commands.PathOf(cell.gameObject) + "/" + spot;
            // Ten zoom-out clicks are followed by a wait so the zoom settles before the tap on the
            // cell's named child, such as its unlock or add-activities spot.
            return World.Type(Enumerable.Repeat("click bZoomMinus", 10).Concat(new[] { "wait 1", "tapon " + path, "wait 0.1" }).ToArray());
        }

        [Fact]
        public void TheParkOpensOnItsFirstCellAndIsRebuiltFromItsSave()
        {
            var park = OpenPark(40, 500, 10);
            // On a fresh park only cell (0,0) is active, with its top fence up, 4 cells are
            // inactive, and a single visitor holds the focus.
            Assert.True(Cell(park, 0, 0).IsActive());
            Assert.True(Cell(park, 0, 0).enclosureTop.activeSelf);
            Assert.Equal(4, park.GetInactiveParkMapElements().Length);
            Assert.Single(park.GetParkCharacters());
            Assert.Equal(park.GetParkCharacters()[0], park.characterController.characterFocus);
            Assert.Contains("tNb: 1\n", World.Type("wait 0.2", "screen"));

            // In edit mode this buys cell (0,-1), puts a bench on (0,0), leaves edit mode and adds
            // a visitor.
            World.Type("click bEdit");
            TapSpot(Cell(park, 0, -1), "unlock");
            World.Type("click buttonRight", "wait 0.1");
            TapSpot(Cell(park, 0, 0), "buttonsAddActivities");
            World.Type("click bAddBench", "click buttonRight", "click bEdit", "click bCharacterAdd", "click buttonRight", "wait 1.5");
            Assert.Single(park.GetComponentsInChildren<ParkBench>());
            Assert.Empty(park.GetParkTurnstiles());

            // Leaving hides the park, and reopening rebuilds it from the save: 2 active cells, the
            // bench on (0,0), no turnstile and 2 visitors.
            World.Type("click bBack", "wait 0.5");
            Assert.False(park.scenePark.activeSelf);
            World.Type("click bPark", "wait 1");
            Assert.Equal(2, park.GetActiveParkMapElements().Length);
            Assert.Equal(ParkMapElement.Activity.Bench, Cell(park, 0, 0).info.hasActivity);
            Assert.Single(park.GetComponentsInChildren<ParkBench>());
            Assert.Empty(park.GetParkTurnstiles());
            Assert.Equal(2, park.GetParkCharacters().Length);
            World.NoException();
        }

        [Fact]
        public void ACellIsBoughtOnlyWithTheLevelAndTheDiamondsItNeeds()
        {
            var park = OpenPark(1, 150);
            World.Type("click bEdit");
            // At level 1, cell (0,-1) is refused because it needs level 10.
            Assert.Contains("You need to reach level 10", TapSpot(Cell(park, 0, -1), "unlock") + World.Type("screen"));
            World.Type("click buttonLeft");

            DataManager.NextLevel();
            // One call plus eight more take the level from 1 to 10.
            for (int i = 2; i < 10; i++) DataManager.NextLevel();
            // 150 - 100 = 50 diamonds is below the cell's price of 100.
            DataManager.AddDiamonds(-100);
            Assert.Contains("You don't have enough diamonds", TapSpot(Cell(park, 0, -1), "unlock") + World.Type("screen"));
            World.Type("click buttonLeft");

            // Back at 150 the price is offered, and confirming leaves 150 - 100 = 50.
            DataManager.AddDiamonds(100);
            Assert.Contains("mainText: Increase it for 100 diamonds.", TapSpot(Cell(park, 0, -1), "unlock") + World.Type("screen"));
            World.Type("click buttonRight", "wait 0.1");
            Assert.Equal(50, DataManager.GetDiamonds());
            Assert.True(Cell(park, 0, -1).IsActive());
            // Buying removes the fence between the two cells: the bottom of (0,0) and the top of
            // (0,-1).
            Assert.False(Cell(park, 0, 0).enclosureBottom.activeSelf);
            Assert.False(Cell(park, 0, -1).enclosureTop.activeSelf);
            // Cell (0,-2), next below the new one, must exist, or First throws.
            Assert.NotNull(Cell(park, 0, -2));

            DataManager.AddDiamonds(100);
            // Cell (0,1), on the other side, needs level 20 however many diamonds there are.
            Assert.Contains("You need to reach level 20", TapSpot(Cell(park, 0, 1), "unlock") + World.Type("screen"));
            World.NoException();
        }

        [Fact]
        public void ARideIsBoughtPastItsLevelAndChallengeGatesAndABenchIsABench()
        {
            var park = OpenPark(39, 500, 10);
            World.Type("click bEdit");
            TapSpot(Cell(park, 0, 0), "buttonsAddActivities");
            // Level 39 is one short of the bench's gate, which is level 40 and challenge 10.
            Assert.Contains("mainText: You need to be at\\nlevel 40 and challenge 10", World.Type("click bAddBench", "screen"));
            World.Type("click buttonLeft");
            // The swing needs level 30 and challenge 15, so here it is the challenge gate that
            // fails.
            Assert.Contains("level 30 and challenge 15", World.Type("click bAddSwing", "screen"));
            World.Type("click buttonLeft", "click bClose", "wait 0.1");

            DataManager.NextLevel();
            TapSpot(Cell(park, 0, 0), "buttonsAddActivities");
            // At level 40 the bench sells for 150: 500 - 150 = 350, the add popup closes and the
            // cell's add buttons hide.
            Assert.Contains("mainText: Buy it for 150 diamonds.", World.Type("click bAddBench", "screen"));
            World.Type("click buttonRight", "wait 0.1");
            Assert.Equal(350, DataManager.GetDiamonds());
            Assert.Single(park.GetComponentsInChildren<ParkBench>());
            Assert.Equal(ParkMapElement.Activity.Bench, Cell(park, 0, 0).info.hasActivity);
            Assert.Null(Commands.Find("PopupAddActivity(Clone)"));
            Assert.False(Cell(park, 0, 0).buttonsAddActivities.activeSelf);
            World.NoException();
        }

        [Fact]
        public void VisitorsAreAddedUpToTheCapOfTheOwnedCells()
        {
            var park = OpenPark(1, 30);
            // The two results imply a visitor price of 20: 30 - 20 = 10 is too little for a second
            // one, and 10 + 100 - 20 = 90.
            World.Type("click bCharacterAdd", "click buttonRight", "wait 0.2");
            Assert.Equal(2, park.GetParkCharacters().Length);
            Assert.Contains("You don't have enough diamonds", World.Type("click bCharacterAdd", "screen"));
            World.Type("click buttonLeft");

            DataManager.AddDiamonds(100);
            World.Type("click bCharacterAdd", "click buttonRight", "wait 0.2");
            // With one owned cell, 3 visitors is the cap, so the next add asks for a bigger park
            // and costs nothing.
            Assert.Contains("tNb: 3\n", World.Type("screen"));
            Assert.Contains("You must increase the size of your park", World.Type("click bCharacterAdd", "screen"));
            Assert.Equal(3, park.GetParkCharacters().Length);
            Assert.Equal(90, DataManager.GetDiamonds());
            World.NoException();
        }

        [Fact]
        public void AVisitorSentToARideRidesLeavesAndDropsADiamondThatATapCollects()
        {
            var park = OpenPark();
            var toboggan = park.parkItemManager;
            // AddToboggan places the ride directly, and bToboggan sends the focused visitor to it.
            toboggan.AddToboggan(Cell(park, 0, 0));
            var slide = park.GetParkToboggans()[0];
            var visitor = park.characterController.characterFocus;
            World.Type("wait 0.2", "click bToboggan");
            Assert.Equal(ParkCharacter.State.ActivityToboggan, visitor.state);

            // While riding, the visitor is lifted above y 1 with its nav agent off; once the slide
            // has room again and the agent is back on, the visitor walks on carrying a dropped
            // diamond.
            Assert.True(World.RunUntil(() => visitor.transform.position.y > 1, 15));
            Assert.False(visitor.navMeshAgent.enabled);
            Assert.True(World.RunUntil(() => !slide.IsFull() && visitor.navMeshAgent.enabled, 15));
            Assert.Equal(ParkCharacter.State.Move, visitor.state);
            Assert.NotNull(visitor.GetComponentInChildren<Diamond>());

            World.Type("wait 0.5");
            // Tapping the visitor collects its diamond, which takes the total from 0 to 1, and an
            // interstitial shows.
            var output = World.Type("tapon " + Commands.PathOf(visitor.gameObject), "wait 1");
            Assert.Contains("[ads] interstitial", output);
            Assert.Equal(1, DataManager.GetDiamonds());
            World.NoException();
        }

        [Fact]
        public void AVisitorSentToAnotherRideLeavesTheQueueOfTheFirst()
        {
            var park = OpenPark();
            park.parkItemManager.AddToboggan(Cell(park, 0, 0));
            park.parkItemManager.AddSwing(Cell(park, 0, -1));
            var first = park.characterController.characterFocus;
            // The first visitor is switched from the toboggan to the swing.
            World.Type("wait 0.2", "click bToboggan", "click bSwing");
            Assert.Equal(ParkCharacter.State.ActivitySwing, first.state);

            park.AddCharacter();
            var second = park.GetParkCharacters().First(c => c != first);
            World.Type("wait 0.2");
            // The second visitor's toboggan ride reaches the top within 20 seconds, which shows
            // the first no longer holds a place in its queue.
            second.DoToboggan();
            Assert.True(World.RunUntil(() => second.transform.position.y > 1, 20));
            World.NoException();
        }

        /// <summary>
        /// A turnstile or a seesaw on the first cell; the focused visitor is sent to it with its
        /// button and is seated once the ride starts.
        /// </summary>
        static (ParkActivity ride, ParkCharacter rider, ParkCharacter other, float length) RideStarted(bool turnstile)
        {
            var park = OpenPark();
            if (turnstile) park.parkItemManager.AddTurnstile(Cell(park, 0, 0));
            else park.parkItemManager.AddBadcule(Cell(park, 0, 0));
            park.AddCharacter();
            var rider = park.characterController.characterFocus;
            World.Type("wait 0.2", turnstile ? "click bTurnstile" : "click bBadcule");
            // The ride's start is awaited up to 30 seconds, and the returned length is 15 for a
            // turnstile or 10.5 for a seesaw, which callers use to time around the ride's end.
            Assert.True(World.RunUntil(() => rider.stopFocus, 30));
            ParkActivity ride = turnstile ? park.GetParkTurnstiles()[0] : park.GetParkBadcules()[0];
            return (ride, rider, park.GetParkCharacters().First(c => c != rider), turnstile ? 15 : 10.5f);
        }

        /// <summary>Sends the visitor to the ride from the given distance behind the second place of its queue, facing the ride.</summary>
        static void JoinFrom(ParkCharacter visitor, ParkActivity ride, float behind)
        {
            // With behind 0 the spot is 4.75 units to the left of the ride, and with behind 3 it
            // is 7.75 units.
            var spot = ride.transform.position + Vector3.left * (4.75f + behind);
            visitor.transform.position = spot;
            visitor.transform.rotation = Quaternion.LookRotation(ride.transform.position - spot, Vector3.up);
            if (ride is ParkTurnstile) visitor.DoTurnStile(); else visitor.DoBadcule();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AVisitorBoardingInTheRidesLastSecondLeavesWithTheOthers(bool turnstile)
        {
            var (ride, rider, other, length) = RideStarted(turnstile);
            // Joining 0.5 seconds before the end, the late visitor leaves with the rider, is never
            // seated, and leaves the ride not full.
            Engine.Run(length - 0.5f);
            JoinFrom(other, ride, 0);
            Assert.True(World.RunUntil(() => rider.navMeshAgent.enabled && other.navMeshAgent.enabled, 5));
            Assert.False(other.stopFocus);
            Assert.False(ride.IsFull());
            World.NoException();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AVisitorWalkingToTheQueueMovesUpWhenTheRiderAheadLeaves(bool turnstile)
        {
            var (ride, rider, other, length) = RideStarted(turnstile);
            // Joining 0.5 seconds after the end from 3 units back, the visitor is seated within 5
            // seconds after the rider has left the place ahead.
            Engine.Run(length + 0.5f);
            JoinFrom(other, ride, 3);
            Assert.True(World.RunUntil(() => other.stopFocus, 5));
            Assert.True(rider.navMeshAgent.enabled);
            World.NoException();
        }

        [Fact]
        public void ZoomStaysInItsLimitsAndDraggingDropsTheFocus()
        {
            var park = OpenPark();
            // Twelve clicks go past the limit, so the zoom stops at ZOOM_LIMIT and the plus button
            // turns off.
            World.Type(Enumerable.Repeat("click bZoomPlus", 12).ToArray());
            Assert.Equal(ParkCam.ZOOM_LIMIT, park.infos.zoom);
            Assert.Contains("bZoomPlus (off)", World.Type("wait 0.2", "screen"));

            Assert.True(park.parkMenu.IsFocus());
            var before = park.cam.transform.position;
            // A drag drops the focus and moves the camera toward +x.
            World.Type("drag 600 1000 100 400");
            Assert.False(park.parkMenu.IsFocus());
            Assert.True(park.cam.transform.position.x > before.x);
            // Two very large drags clamp the camera to the map's left edge, at minus half of
            // MAP_SIZE times the cell SIZE.
            World.Type("drag 0 0 20000 20000", "drag 0 0 20000 20000");
            Assert.Equal(-Utils.MAP_SIZE * ParkMapElement.SIZE / 2, park.cam.transform.position.x);

            // bFocus brings the focus back and centres the camera within 1 unit of the focused
            // visitor in 3 seconds.
            World.Type("click bFocus", "wait 3");
            Assert.True(park.parkMenu.IsFocus());
            var target = park.characterController.characterFocus.transform.position;
            Assert.True(Vector3.Distance(target, park.cam.transform.position) < 1);
            World.NoException();
        }
    }
}
