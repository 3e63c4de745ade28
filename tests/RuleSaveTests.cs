using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A run in progress comes back after the game is closed and launched again (same save folder).
/// </summary>
public class RuleSaveTests : GameTest
{
    // The floor's layout as saved: cells, start, goal, each enemy (spot and kind) and chest (spot and colour).
    [Fact]
    public void FloorLayoutResumes()
    {
        ES2.Save(1, SaveMgr.JOBID);
        Boot();
        Tap("TapGoBtn");
        Host.Run(2.5f);
        object Layout()
        {
            var m = DungeonMgr.Instance.dungeon.map;
            return (m.cells, m.playerPosition, m.goalPosition, string.Join(";", m.enemyPositions.Select(z => z.position + "" + z.enemyId)),
                string.Join(";", m.treasurePositions.Select(z => z.position + "" + z.isRare)));
        }
        var before = Layout();
        Assert.Empty(Host.Errors);

        Host.Reset();
        Boot();
        Assert.Equal("Dungeon", Scene);
        Assert.Equal(before, Layout());
        Assert.Empty(Host.Errors);
    }
}
