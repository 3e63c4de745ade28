/// <summary>
/// Held by MapGenerator; fixed floors are read by FixedMapMgr.
/// </summary>
public class FixedMapGenerator
{
}
