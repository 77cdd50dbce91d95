/*
 * Builds and scrolls a battle map chosen by the current dungeon's type, which is read from
 * BattleGlobe on every access. LoadMap must run first. For monster and activity dungeons it lines
 * up the numbered tiles under Map/Scroll and records their widths and starting positions. For
 * friend and world boss dungeons it measures from start to end, and for sky dungeons it stacks
 * tiles vertically and starts scrolling at once. SetMapActive or SetSweepMapActive then tweens the
 * whole object along x while Update wraps tiles that pass a bound; the tween's completion dims the
 * map and stops the wrapping.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Number of tiles, looked up by the child names "0" to "2" under the scroll node.
    /// </summary>
    public const int    MAP_COUNT               = 3;

    public float        mapMoveDistance         = 30;
    public float        mapScrollSpeed          = 20;
    /// <summary>
    /// Seconds for one normal scroll: with the defaults, 30 / 20 = 1.5. loadFriendMap replaces
    /// mapMoveDistance, so there the time becomes the start-to-end distance divided by 20.
    /// </summary>
    public float        mapScrollTime
    {
        get
        {
            return mapMoveDistance / mapScrollSpeed;
        }
    }

    public float        mapSweepDistance        = 30;
    public float        mapSweepSpeed           = 20;
    /// <summary>
    /// Same rate as mapScrollTime by default; SetSweepMapActive multiplies both distance and time
    /// by 7.5, which keeps the speed.
    /// </summary>
    public float        mapSweepTime
    {
        get
        {
            return mapSweepDistance / mapSweepSpeed;
        }
    }

    /// <summary>
    /// Width of the last tile measured at load; the wrap in Update treats every tile as this wide.
    /// </summary>
    private float boundWidth;
    private bool mapActive = false;

    public Vector3 startPoint;
    public Vector3 endPoint;

    /// <summary>
    /// Tile local positions as found before LoadEnemyActivityMap moved them, indexed by tile number
    /// for RestMap.
    /// </summary>
    private List<Vector3> EnemyActivityPos = new List<Vector3>();
    private List<Transform> mapTransform = new List<Transform>();

    protected Dungeon dungeon
    {
        get { return BattleGlobe.GetInstance().dungeon; }
    }

    protected BattleGlobe globe
    {
        get { return BattleGlobe.GetInstance(); }
    }

    public void LoadMap()
    {
        // ARENA and ORE reach empty loaders, so startPoint and mapMoveDistance keep their earlier
        // values.
        if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY)
        {
            LoadEnemyActivityMap();
        }
        else if (dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
        {
            loadFriendMap();
        }
        else if (dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
        {
            loadFriendMap();
        }
        else if (dungeon.dungeonType == EnumDungeonType.SKY)
        {
            loadSkyMap();
        }
        else if (dungeon.dungeonType == EnumDungeonType.ARENA)
        {
            loadAreanMap();
        }
        else if (dungeon.dungeonType == EnumDungeonType.ORE)
        {
            loadOreMap();
        }
    }

    private void LoadEnemyActivityMap()
    {
        EnemyActivityPos.Clear();
        float tempz = 0;
        float tempBound = 0;

        Transform scroll = GameObject.Find("Map/Scroll").transform;

        for (int i = 0; i < MAP_COUNT; i++)
        {
            GameObject go = scroll.FindChild(i + "").gameObject;
            EnemyActivityPos.Add(go.transform.localPosition);
            GameObject dimian = go.transform.FindChild("dimian/dimian").gameObject;
            Mesh mesh = dimian.GetComponent<MeshFilter>().mesh;
            //将初始位置存储
            go.transform.localPosition = new Vector3(tempz, 0, 0);
            tempBound = mesh.bounds.size.x;
            tempz -= mesh.bounds.size.x;

            mapTransform.Add(go.transform);
            //旋转物体静态批处理
            StaticBatchingUtility.Combine(go.transform.FindChild("dishangwu").gameObject);
        }


        // World position of tile 0's start marker, taken after the repositioning above.
        startPoint = mapTransform[0].FindChild("dimian/startpoint").position;

        boundWidth = tempBound;

        TransparentMap(false);
    }

    /// <summary>
    /// Relies on EnemyActivityPos holding MAP_COUNT entries filled by LoadEnemyActivityMap.
    /// </summary>
    public void RestMap()
    {
        if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY)
        {
            Transform scroll = GameObject.Find("Map/Scroll").transform;

            for (int i = 0; i < MAP_COUNT; i++)
            {
                GameObject go = scroll.FindChild(i + "").gameObject;
                go.transform.localPosition = EnemyActivityPos[i];
            }
        }
    }

    private void loadFriendMap()
    {
        // The start and end markers are found by name anywhere under this object, and their
        // distance becomes the scroll distance.
        Vector3 start = Function.GetChindrenTransform("startpoint", this.transform).position;
        Vector3 end = Function.GetChindrenTransform("endpoint", this.transform).position;
        mapMoveDistance = Vector3.Distance(start, end);
        startPoint = start;
    }

    private void loadSkyMap()
    {
        float tempz = 0;
        float tempBound = 0;

        Transform scroll = GameObject.Find("Map/Scroll").transform;

        for (int i = 0; i < MAP_COUNT; i++)
        {
            GameObject go = Function.GetChindrenTransform((i + ""), scroll).gameObject;
            GameObject dimian = go.transform.FindChild("dimian").gameObject;
            Mesh mesh = dimian.GetComponent<MeshFilter>().mesh;
            // Unlike the x layout, sky tiles stack upward along local y using each mesh's z size.
            // mapActive is set below without a tween, so Update scrolls them at once.
            tempBound = mesh.bounds.size.z;
            //将初始位置存储
            go.transform.localPosition = new Vector3(0, tempz, 0);
            tempz += mesh.bounds.size.z;
            mapTransform.Add(go.transform);
        }

        boundWidth = tempBound;

        mapActive = true;
    }

    private void loadAreanMap()
    {

    }

    private void loadOreMap()
    {

    }

    public void SetMapActive()
    {
        TransparentMap(true);
        mapActive = true;
        // Moves the whole object by mapMoveDistance along x at constant speed; the wrap in Update
        // runs only until onMapCompleteFinish clears mapActive.
        iTween.MoveBy(gameObject, iTween.Hash
            ("x", mapMoveDistance,
                "time", mapScrollTime,
                "easeType", iTween.EaseType.linear,
                "onComplete", "onMapCompleteFinish"
            ));
    }

    public void SetSweepMapActive()
    {
        TransparentMap(true);
        mapActive = true;
        // With the defaults this is 225 units over 11.25 seconds, the same 20 units per second as
        // a normal scroll.
        iTween.MoveBy(gameObject, iTween.Hash
            ("x", mapSweepDistance*7.5f,
                "time", mapSweepTime*7.5f,
                "easeType", iTween.EaseType.linear,
                "onComplete", "onMapCompleteFinish"
            ));
    }
    void onMapCompleteFinish()
    {
        TransparentMap(false);
        mapActive = false;
    }

    void Update()
    {
        if (mapActive)
        {
            if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY)
            {
                foreach (Transform tran in mapTransform)
                {
                    // A tile whose world x reaches boundWidth jumps back by the whole strip
                    // length: with 3 tiles of width 50 it moves 150 to the left, behind the
                    // others.
                    if (tran.position.x >= boundWidth)
                    {
                        float moveX = mapTransform.Count * boundWidth;
                        tran.transform.localPosition = new Vector3(tran.transform.localPosition.x - moveX, 0, 0);
                    }
                }
            }
            else if (dungeon.dungeonType == EnumDungeonType.SKY)
            {
                //地图滚动速度会跟随游戏速度
                float moveZ = 0.1f * Time.timeScale;
                foreach (Transform tran in mapTransform)
                {
                    tran.transform.Translate(new Vector3(0, -moveZ, 0));
                    //判断是否移动到初始位置
                    if (tran.transform.localPosition.y <= -boundWidth)
                    {
                        // A tile at or below -boundWidth is moved to the top of the stack, (count
                        // - 1) widths up: 100 for 3 tiles of width 50.
                        float newPosZ = (mapTransform.Count - 1) * boundWidth;
                        tran.transform.localPosition = new Vector3(0, newPosZ, 0);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Sets the alpha of each child of a tile's "transparent" node: 1 while scrolling and 0.3
    /// otherwise. Tiles are looked up by index names up to childCount, and names that do not exist
    /// are skipped. Other dungeon types are left untouched.
    /// </summary>
    public void TransparentMap(bool isActive)
    {
        if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY)
        {
            Transform scroll = base.transform.FindChild("Scroll");

            for (int i = 0; i < scroll.childCount; i++)
            {
                Transform mapElem = scroll.FindChild(i + "");
                if (mapElem != null)
                {
                    //粒子组
                    Transform pav = mapElem.FindChild("transparent");
                    if (pav != null)
                    {
                        foreach (Transform bg in pav)
                        {
                            if (isActive)
                                Function.SetMapAlpha(bg.gameObject, 1);
                            else
                                Function.SetMapAlpha(bg.gameObject, 0.3f);
                        }
                    }
                }
            }
        }
    }

}
