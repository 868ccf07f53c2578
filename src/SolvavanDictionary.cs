using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The worlds of the level browser: 12 worlds of 10 levels, world n starting at level 10 * n + 1.
/// There are never more than 22, as PlanetsImg[22] is the locked image.
/// </summary>
public class SolvavanDictionary : MonoBehaviour {

    public List<World> WorldInfo = Enumerable.Range(0, 12).Select(a => new World {
        Name = string.Format("World {0}", a + 1),
        Info = string.Format("Levels {0} to {1}", a * 10 + 1, a * 10 + 10),
        StartIndex = a * 10 + 1,
        LevelsInWorld = 10
    }).ToList();
}

public class World {
    public string Name, Info;
    public int StartIndex, LevelsInWorld;
}
