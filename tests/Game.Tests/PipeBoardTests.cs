using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The computing minigame's connection rule: a tile's open sides follow its rotation, and the board leads from a
// tile's open side to the neighbour on that side, which connects when it is open on the opposite side.
public class PipeBoardTests
{
    public PipeBoardTests()
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Test");
        new GameObject("SoundFXManager").AddComponent<SoundFXManager>();
    }

    static PipeTile Tile(int x, int y, string type)
    {
        PipeTile tile = new GameObject("pipe" + type).AddComponent<PipeTile>();
        tile.init(x, y, type);
        return tile;
    }

    static void Tap(PipeTile tile)
    {
        tile.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
    }

    static string Sides(PipeTile tile)
    {
        return string.Join("", tile.getConnectedSides());
    }

    // Angles as the engine computes them from the tile's rotations (PipeTile.getConnectedSides rounds them to whole degrees).
    [Fact]
    public void TappedTileTurnsItsOpenSidesClockwise()
    {
        PipeTile elbow = Tile(0, 0, PipeTypes.L);
        // An elbow at zero rotation is open south and west.
        elbow.transform.eulerAngles = Vector3.zero; // as the board sets its last tile
        PipeTile straight = Tile(1, 0, PipeTypes.I);
        // At 90° the straight is open north and south.
        straight.transform.eulerAngles = new Vector3(0f, 0f, 90f);

        List<string> elbowTurns = new List<string> { Sides(elbow) };
        for (int tap = 0; tap < 4; tap++)
        {
            Tap(elbow);
            elbowTurns.Add(Sides(elbow));
        }
        List<string> straightTurns = new List<string> { Sides(straight) };
        for (int tap = 0; tap < 2; tap++)
        {
            Tap(straight);
            straightTurns.Add(Sides(straight));
        }

        // Four quarter turns bring the elbow back to its first sides.
        Assert.Equal(new[] { "SW", "WN", "NE", "ES", "SW" }, elbowTurns);
        // Two quarter turns bring the straight back.
        Assert.Equal(new[] { "NS", "EW", "NS" }, straightTurns);
    }

    [Fact]
    public void BoardLeadsToTheNeighbourOnASideAndNowherePastTheEdge()
    {
        // A 2 by 2 board, getPipeAt(x, y): x grows to the east and y to the south.
        PipeBoard board = new PipeBoard(2, 2);
        board.board.Add(Tile(0, 0, PipeTypes.I));
        board.board.Add(Tile(1, 0, PipeTypes.L));
        board.board.Add(Tile(0, 1, PipeTypes.L));
        board.board.Add(Tile(1, 1, PipeTypes.I));
        PipeTile topLeft = board.getPipeAt(0, 0);
        PipeTile bottomRight = board.getPipeAt(1, 1);

        Assert.Same(board.getPipeAt(1, 0), board.getNextPipe(topLeft, PipeSides.E));
        Assert.Same(board.getPipeAt(0, 1), board.getNextPipe(topLeft, PipeSides.S));
        Assert.Same(board.getPipeAt(0, 1), board.getNextPipe(bottomRight, PipeSides.W));
        Assert.Same(board.getPipeAt(1, 0), board.getNextPipe(bottomRight, PipeSides.N));
        // Off the board's edge there is no neighbour and no wrap-around.
        Assert.Null(board.getNextPipe(topLeft, PipeSides.N));
        Assert.Null(board.getNextPipe(topLeft, PipeSides.W));
        Assert.Null(board.getNextPipe(bottomRight, PipeSides.E));
        Assert.Null(board.getNextPipe(bottomRight, PipeSides.S));
        // An unknown side has the empty string as its opposite.
        Assert.Equal(new[] { "S", "W", "N", "E", "" },
            new[] { PipeSides.getOpposite(PipeSides.N), PipeSides.getOpposite(PipeSides.E), PipeSides.getOpposite(PipeSides.S), PipeSides.getOpposite(PipeSides.W), PipeSides.getOpposite("X") });
    }
}
