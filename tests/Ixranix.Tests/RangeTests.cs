using Dalderen;
using Xunit;

namespace Ixranix.Tests
{
    public class RangeTests
    {
        [Fact]
        public void InsidePassHoleFindsPassAreaAndPinHoleEnclosedByFails()
        {
            // 'P' marks a pass die, 'F' a fail and '.' no die; Coords lists dies as "x__y".
            var map = WaferMaps.FromPicture(
                "PPPPPPPPPP",
                "PFFFFPFFFP",
                "PFPPFPFPFP",
                "PFPPFPFFFP",
                "PFFFFPPPPP",
                "PPPPPPPPPP");

            // The 4×4 fail ring encloses the 2×2 pass block at x 2–3, y 2–3.
            Range area = WaferMaps.FailRange(map, 1, 1, 4, 4).GetInsidePassHole(map);
            // The single pass die at (7,2) is shut in by fails on all sides.
            Range pinHole = WaferMaps.FailRange(map, 6, 1, 8, 3).GetInsidePassHole(map);

            Assert.Equal(new[] { "2__2", "2__3", "3__2", "3__3" }, WaferMaps.Coords(area));
            Assert.Equal(new[] { "7__2" }, WaferMaps.Coords(pinHole));
            Assert.All(area.DieList, d => Assert.Equal(WaferMaps.PassBin, d.Bin));
        }

        [Fact]
        public void InsidePassHoleReturnsNothingWhenTheAreaExceedsMaxCount()
        {
            var map = WaferMaps.FromPicture(
                "PPPPPP",
                "PFFFFP",
                "PFPPFP",
                "PFPPFP",
                "PFFFFP",
                "PPPPPP");
            Range ring = WaferMaps.FailRange(map, 1, 1, 4, 4);

            // The enclosed area has 4 dies, so a limit of 3 yields none and a limit of 4 yields
            // all: the limit is inclusive.
            Assert.Equal(0, ring.GetInsidePassHole(map, 3).Count);
            Assert.Equal(4, ring.GetInsidePassHole(map, 4).Count);
        }

        [Fact]
        public void MissingDieOpensTheHoleOnlyWhenItLeadsOffTheWafer()
        {
            var open = WaferMaps.FromPicture(
                "PP.PP",
                "PF.FP",
                "PFPFP",
                "PFFFP",
                "PPPPP");
            var closed = WaferMaps.FromPicture(
                "PPPPPP",
                "PFFFFP",
                "PF.PFP",
                "PFFFFP",
                "PPPPPP");

            // The missing dies in column 2 reach the top edge, so the pass die at (2,2) can escape
            // and is no hole.
            Assert.Equal(0, WaferMaps.FailRange(open, 1, 1, 3, 3).GetInsidePassHole(open).Count);
            // Here the missing die sits inside the ring; only the pass die at (3,2) is returned,
            // never the gap.
            Assert.Equal(new[] { "3__2" }, WaferMaps.Coords(WaferMaps.FailRange(closed, 1, 1, 4, 3).GetInsidePassHole(closed)));
        }

        [Fact]
        public void PassAreaReachingPastTheFailsIsNoHoleButTheMapEdgeClosesOne()
        {
            var map = WaferMaps.FromPicture(
                "PFPPP",
                "FFPFP",
                "PPPFP",
                "PFFFP",
                "PPPPP");

            // The corner die (0,0) is closed in by fails and the map's own edge; the area right of
            // column 1 runs out of the fail cluster's box at the top and is open.
            Assert.Equal(new[] { "0__0" }, WaferMaps.Coords(WaferMaps.FailRange(map, 0, 0, 1, 1).GetInsidePassHole(map)));
            Assert.Equal(0, WaferMaps.FailRange(map, 1, 1, 3, 3).GetInsidePassHole(map).Count);
        }

        [Fact]
        public void EmptyMapHasNoHoles()
        {
            var map = WaferMaps.FromPicture("...", "...", "...");

            // An empty range on a map with no dies gives an empty list, not null.
            Assert.Equal(0, new Range().GetInsidePassHole(map).Count);
        }

        [Fact]
        public void SurroundingPassAreaTakesDiagonalsOnlyForBoth()
        {
            var map = WaferMaps.FromPicture(
                "PPP",
                "PFP",
                "PPF");
            Range centre = WaferMaps.FailRange(map, 1, 1, 1, 1);

            // The default takes only the four orthogonal neighbours; Both adds diagonals, but
            // (2,2) is a fail, so 7 dies rather than 8.
            Assert.Equal(new[] { "0__1", "1__0", "1__2", "2__1" }, WaferMaps.Coords(centre.GetSurroundingPassArea(map)));
            Assert.Equal(new[] { "0__0", "0__1", "0__2", "1__0", "1__2", "2__0", "2__1" }, WaferMaps.Coords(centre.GetSurroundingPassArea(map, AdjacentTypes.Both)));
        }
    }
}
