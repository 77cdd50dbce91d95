/*
 * Static helpers for a Unity game built on NGUI. They read single-touch state and convert screen
 * points. They find, clone and reparent child transforms, start and stop effects, and roll random
 * chances. They gray and fade models and maps, build digit sprites from an atlas, split strings
 * and convert paths and times. The class keeps no state of its own except the gray level
 * GRAY_VALUE, and reads the scene, DataBase tables, Assets bundles and PlayerPrefs directly. Most
 * material edits go through MeshRenderMaterial, so color and shader changes land on materials
 * shared by every renderer that uses them.
 */
using UnityEngine;
using System;

public class Function
{
    public Function()
    {
    }

    /// <summary>
    /// Gray level on the 0 to 255 scale; divided by 255 it gives the 0.2745 channel value used when
    /// graying models and the map.
    /// </summary>
    private static float GRAY_VALUE = 70.0F;

    /// <summary>
    /// Position of the first touch while any finger is down, else Vector3.zero; the Vector2 touch
    /// position widens to a Vector3 with z 0.
    /// </summary>
    public static Vector3 touchPostion
    {

        get
        {
            if ((Input.touchCount) > 0)
            {
                return Input.GetTouch(0).position;
            }
            return Vector3.zero;
        }

    }

    

    /// <summary>
    /// 屏幕原点在中间计算mouse
    /// </summary>
    public static Vector2 CalculateCenter(float x, float y)
    {
        // Moves the origin to the screen center and negates y. Example: on an 800x600 screen,
        // (500, 100) gives (100, 200). Screen size is halved by integer division, so an odd width
        // of 801 uses 400.
        return new Vector2((x - Screen.width / 2), (Screen.height / 2 - y));
    }

    /// <summary>
    /// 判断触屏开始
    /// </summary>
    public static bool TouchBegin()
    {
        // Counts only when exactly one finger is down; a second finger makes this false even if
        // the first one just began.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断触屏结束
    /// </summary>
    public static bool TouchEnd()
    {
        // Same single-finger rule as TouchBegin, for the Ended phase of touch 0.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断触屏移动
    /// </summary>
    public static bool TouchIng()
    {
        // Moved phase only; a finger held still reports Stationary and gives false.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Searches below t for a GameObject named name, without testing t itself, and returns null
    /// when nothing matches. Each level tests all its direct children before recursing into them
    /// one by one. A match deep under an earlier child therefore wins over a shallower one under a
    /// later child.
    /// </summary>
    public static Transform GetChindrenTransform(string name, Transform t)
    {
        for (int i = 0, max = t.childCount; i < max; i++)
        {
            Transform childT = t.GetChild(i);
            if (childT.gameObject.name == name)
            {
                return childT;
            }
        }
        for (int i = 0, max = t.childCount; i < max; i++)
        {
            Transform childT = t.GetChild(i);
            Transform reslut = GetChindrenTransform(name, childT);
            if (reslut != null)
            {
                return reslut;
            }
        }
        return null;
    }

    /// <summary>
    /// Reparents obj under transform and resets its local scale, rotation and position to identity.
    /// First, transform takes the local scale of obj's current parent, so obj must already have a
    /// parent. A null obj is returned unchanged.
    /// </summary>
    public static GameObject MoveActorChindren(GameObject obj, Transform transform)
    {
        if (obj != null)
        {
            Transform pt = obj.transform.parent;
            transform.localScale = pt.localScale;
            obj.transform.parent = transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            obj.transform.localPosition = Vector3.zero;
            obj.name = obj.name;
        }
        return obj;
    }

    /// <summary>
    /// 实例化 transform的子物体  GameObject
    /// </summary>
    public static GameObject InstantiateChindren(GameObject obj, Transform transform)
    {
        // Clones obj under transform at local identity and copies the source name back, so the
        // clone drops Unity's "(Clone)" suffix.
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        go.transform.localPosition = Vector3.zero;
        go.name = obj.name;
        return go;
    }

    /// <summary>
    /// Like InstantiateChindren, but the clone reuses the source's local scale, rotation and
    /// position, now read relative to the new parent.
    /// </summary>
    public static GameObject InstantiateChindrenPerfab(GameObject obj, Transform transform)
    {
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = obj.transform.localScale;
        go.transform.localRotation = obj.transform.localRotation;
        go.transform.localPosition = obj.transform.localPosition;
        go.name = obj.name;
        return go;
    }
    
    /// <summary>
    /// Keeps the source's local rotation, resets scale to one and places the clone at the given
    /// local position.
    /// </summary>
    public static GameObject InstantiateChindrenPerfab(GameObject obj,Transform transform, Vector3 position)
    {
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
        go.transform.parent = transform;
        go.transform.localRotation = obj.transform.localRotation;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;
        go.name = obj.name;
        return go;
    }

    /// <summary>
    /// Unpacks an int into three decimal fields: the digits above the fifth, the next three and the
    /// last two. Example: 1234567 gives 12, then remainder 34567 gives 345 and 67, so [12, 345,
    /// 67].
    /// </summary>
    public static int[] ParseHeroStr(int heroStr)
    {
        int[] heroStrArray = new int[] { -1, -1, -1 };
        heroStrArray[0] = heroStr / 100000;
        int remainder = heroStr - Mathf.FloorToInt(heroStr / 100000) * 100000;
        heroStrArray[1] = Mathf.FloorToInt(remainder / 100);
        heroStrArray[2] = remainder - Mathf.FloorToInt(remainder / 100) * 100;
        return heroStrArray;
    }

    /// <summary>
    /// 播放其下所有级联的粒子
    /// </summary>
    public static void SetParticlePlay(Transform trans)
    {
        // Recurses depth-first through every descendant, starting any ParticleSystem and legacy
        // Animation found on each transform.
        ParticleSystem particle = trans.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
        Animation anim = trans.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
        for (int i = 0, max = trans.childCount; i < max; i++)
        {
            Transform tt = trans.GetChild(i);
            SetParticlePlay(tt);
        }
    }

    public static void SetParticleStop(Transform trans)
    {
        // Mirror of SetParticlePlay; Stop(true) also stops the system's child systems, which the
        // recursion then visits again.
        ParticleSystem particle = trans.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Stop(true);
        }
        Animation anim = trans.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Stop();
        }
        for (int i = 0, max = trans.childCount; i < max; i++)
        {
            Transform tt = trans.GetChild(i);
            SetParticleStop(tt);
        }
    }

    public static GameObject PlayParticle(string name, Transform parent, bool isForward = false,Action callBack = null)
    {
        // Loads the prefab Effect/name from the effect bundle, clones it under parent on the
        // UIForward or UI layer, plays its systems and schedules its removal.
        GameObject prefab = Assets.Load("Effect/" + name, typeof(GameObject), Global.AssetBundleEffect) as GameObject;
        GameObject particle = InstantiateChindren(prefab, parent);
        if (isForward)
        {
            NGUITools.SetLayer(particle, LayerMask.NameToLayer("UIForward"));
        }
        else
        {
            NGUITools.SetLayer(particle, LayerMask.NameToLayer("UI"));
        }
        float duration = 0.0f;
        ParticleSystem[] tempParticle = particle.transform.GetComponents<ParticleSystem>();
        foreach (ParticleSystem ps in tempParticle)
        {
            ps.Play(true);
            if (ps.duration > duration)
            {
                duration = ps.duration;
            }
        }

        // GetComponentsInChildren also returns the root's own systems, so these are started again;
        // duration ends as the longest duration among all of them.
        tempParticle = particle.transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in tempParticle)
        {
            ps.Play(true);
            if (ps.duration > duration)
            {
                duration = ps.duration;
            }
        }
        // A looping root effect is returned and never destroyed here, and its callback never runs;
        // the caller owns its cleanup. A root without a ParticleSystem counts as not looping.
        ParticleSystem root = particle.transform.GetComponent<ParticleSystem>();
        if (root != null && root.loop) return particle;
        // After the longest duration, truncated to whole milliseconds (1.2345 s gives 1234), the
        // clone is destroyed and then callBack runs if set.
        TaskManager.Timeout(() =>
        {
            UnityEngine.Object.Destroy(particle);
            if (callBack != null)
            {
                callBack();
            }
        }, (int)(duration * 1000), false);
        return particle;
    }
    /// <summary>
    /// 是否高于50%的概率
    /// </summary>
    public static bool HalfRandom()
    {
        // Draws an int from 0 to 9999 and logs it; only draws from 5001 to 9999 pass, 4999 of the
        // 10000 values.
        int te = UnityEngine.Random.Range(0, 10000);
        Debug.Log("HalfRandom " + te);
        if (te > 5000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 整数概率
    /// </summary>
    public static bool IntRandom(float count)
    {
        // count is in ten-thousandths. Example: 2500 passes for draws 0 to 2499, a 25 percent
        // chance. A count of 10000 or more always passes, and 0 or less never does.
        float te = UnityEngine.Random.Range(0, 10000);

        if (count > te)
        {
            return true;
        }
        return false;

    }


    /// <summary>
    /// 万分比换算成百分比
    /// </summary>
    public static float ConvertToPercentage(float tenThousand)
    {
        // Example: 2500 gives 0.25.
        return tenThousand / 10000;
    }

    public static int RoundToInt(float d)
    {
        // Rounds halves toward positive infinity: 2.5 gives 3, -2.5 gives -2, -2.6 gives -3.
        return Mathf.FloorToInt(d + 0.5f);
    }

    /// <summary>
    /// 小数概率
    /// </summary>
    public static bool FloatRandom(float count)
    {
        // Random.value draws from [0, 1], so the result passes with probability count. Example:
        // count 0.3 passes about 30 percent of the time.
        float te = UnityEngine.Random.value;

        if (count > te)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 设置一组模型的Outline
    /// </summary>
    public static void SetModleOutLine(EnumModleOutLine outline, GameObject go)
    {
        SkinnedMeshRenderer[] mrs = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Outline width is 0.001 for battle and home, 0 for UI, and stays 0.001 for any enum value
        // the switch does not list.
        float val = 0.001F;
        switch (outline)
        {
            case EnumModleOutLine.MODLE_BATTLE:
                val *= 1;
                break;
            case EnumModleOutLine.MODLE_HOME:
                val *= 1;
                break;
            case EnumModleOutLine.MODLE_UI:
                val *= 0;
                break;
        }
        foreach (SkinnedMeshRenderer mr in mrs)
        {
            // Written to the shared material, so every renderer sharing it gets the same width.
            Function.MeshRenderMaterial(mr).SetFloat("_Outline", val);
        }
    }


    /// <summary>
    /// 用hashtable，给int类型的value 赋值
    /// </summary>
    public static int SetHashtableValue(int val, System.Collections.Hashtable data, string key)
    {
        // Returns the stored value when key exists, otherwise val; a stored null or non-int value
        // makes the unboxing cast throw.
        if (data.ContainsKey(key))
        {
            return (int)data[key];
        }
        else
        {
            return val;
        }
    }

    /// <summary>
    /// 用hashtable，给string类型的value 赋值
    /// </summary>
    public static string SetHashtableValue(string val, System.Collections.Hashtable data, string key)
    {
        if (data.ContainsKey(key))
        {
            // A stored non-string value throws InvalidCastException; a stored null returns null.
            return (string)data[key];
        }
        else
        {
            return val;
        }
    }

    public static void SetGary(Transform t, bool isGary)
    {
        // The gray flag is kept in local z, 1 when gray and 0 when not; x and y are untouched.
        if (isGary)
        {
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 1);
        }
        else
        {
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0);
        }
    }

    public static void SetGary(Transform t)
    {
        // Always sets the gray z of 1.
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 1);
    }

    /// <summary>
    /// 获取对话间隔的时间
    /// </summary>
    public static string[] GetDungeonTalkList(int heromovementId)
    {
        // Reads column 23 of the Heromovement row for this id and splits it on ';' into entries.
        return DataBase.SelectWhere("Heromovement", 23, heromovementId).Split(';');
    }

    public static string[] GetDungeonTalkListRandom(int heromovementId)
    {
        string[] randomArray;
        string[] datas = GetDungeonTalkList(heromovementId);
        // Picks one entry uniformly, since the int max of Range is exclusive, then splits it on
        // ':'. Example: "a:1;b:2" may give ["b", "2"].
        int randomInt =  UnityEngine.Random.Range(0, datas.Length);

        randomArray = datas[randomInt].Split(':');

        return randomArray;
    }
    /// <summary>
    /// 获取战斗中释放技能，触发的对话
    /// </summary>
    public static string[] GetSkillTalkList(int heromovementId)
    {
        // Column 22 of the same table.
        return DataBase.SelectWhere("Heromovement", 22, heromovementId).Split(';');
    }

    /// <summary>
    /// 随机战斗中某个技能触发的某一个对话
    /// </summary>
    public static string[] GetSkillTalkListRandom(int heromovementId)
    {
        string[] randomArray;
        string[] datas = GetSkillTalkList(heromovementId);
        // Same uniform pick and ':' split as GetDungeonTalkListRandom.
        int randomInt = UnityEngine.Random.Range(0, datas.Length);

        randomArray = datas[randomInt].Split(':');

        return randomArray;
    }

    /// <summary>
    /// 是否存在assets资源目录
    /// </summary>
    /// <param name="path">/assets/name</param>
    public static bool ResourceExists(string path)
    {
        // path is taken relative to the Resources folder under Application.dataPath and must name
        // a file with its extension, since File.Exists tests one exact file; a directory gives
        // false.
        if (System.IO.File.Exists(Application.dataPath + "/Resources/" + path))
        {
            return true;
        }
        return false;
    }

    public static GameObject CreateSprite(string atlasUrl, string name, Transform transform)
    {
        // Loads the atlas from the UI bundle, adds a sprite named name under transform and sizes
        // it to its pixel dimensions.
        UIAtlas atlas = Assets.Load(atlasUrl, typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
        UISprite spr = NGUITools.AddSprite(transform.gameObject, atlas, name);
        spr.MakePixelPerfect();
        return spr.gameObject;
    }

    public static GameObject CreateNumberSprite(string atlasUrl, string name, string sName, int number, Transform transform)
    {
        UIAtlas atlas = Assets.Load(atlasUrl, typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
        // Builds a row under a new child called name: first the sprite name+sName, then one sprite
        // per character of number, each named name plus that character and shifted right by the
        // widths placed so far. Example: name "n" and 305 give n+sName, n3, n0, n5; a negative
        // number adds a sprite named n-.
        GameObject obj = NGUITools.AddChild(transform.gameObject);
        obj.name = name;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        string t = number + "";
        char[] cs = t.ToCharArray();
        float offSize = 0;
        UISprite sprite = NGUITools.AddSprite(obj, atlas, name + sName);
        sprite.MakePixelPerfect();
        offSize += sprite.width;
        for (int i = 0; i < cs.Length; i++)
        {
            char c = cs[i];
            sprite = NGUITools.AddSprite(obj, atlas, name + c);
            sprite.MakePixelPerfect();
            sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x + offSize, sprite.transform.localPosition.y, 0);
            offSize += sprite.width;
            // Only the character sprites get depth 2000; the prefix sprite keeps the depth
            // AddSprite gave it.
            sprite.depth = 2000;
        }
        return obj;
    }

    public static GameObject CreateNumberSprite(string atlasUrl, string name, int number, Transform transform)
    {
        UIAtlas atlas = Assets.Load(atlasUrl, typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
        GameObject obj = NGUITools.AddChild(transform.gameObject);
        obj.name = name;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        string t = number + "";
        char[] cs = t.ToCharArray();
        float offSize = 0;
        UISprite sprite = null;
        // Same layout without a prefix sprite, so the first character sits at offset 0.
        for (int i = 0; i < cs.Length; i++)
        {
            char c = cs[i];
            sprite = NGUITools.AddSprite(obj, atlas, name + c);
            sprite.MakePixelPerfect();
            sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x + offSize, sprite.transform.localPosition.y, 0);
            offSize += sprite.width;
            sprite.depth = 2000;
        }
        return obj;
    }

    /// <summary>
    /// 置灰或恢复模型颜色
    /// </summary>
    /// <param name="isGray">是否置灰</param>
    public static void SetModelShaderGray(Transform transform, bool isGray)
    {
        // Walks every Renderer below transform, itself included, and recolors only materials whose
        // shader is Toon/Outline.
        Renderer[] renders = transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders)
        {
            if (Function.MeshRenderMaterial(r).shader.name == "Toon/Outline")
            {
                // Gray gives 70/255, about 0.2745 per channel; restore gives 0.6666667, about
                // 170/255. Alpha stays 1.
                float val = isGray ? GRAY_VALUE / 255 : 0.6666667F;
                Color temp = new Color(val, val, val, 1.0f);
                Function.MeshRenderMaterial(r).color = temp;
            }
        }
    }

    /// <summary>
    /// 创建地图烘培
    /// </summary>
    public static void ToggleLighttingMap(Transform map, bool isGray)
    {
        // Same gray and restore levels as SetModelShaderGray, applied to the scene's ambient
        // light.
        float val = isGray ? GRAY_VALUE / 255 : 0.6666667F;
        Color temp = new Color(val, val, val, 1.0f);
        RenderSettings.ambientLight = temp;

        Transform scroll = map.Find("Scroll");
        if (scroll != null)
        {
            Renderer[] renders = scroll.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renders)
            {
                // Index -1 takes the Scroll renderers off lightmapping while gray; 0 puts them
                // back on the first lightmap.
                r.lightmapIndex = isGray ? -1 : 0;
            }
        }
        Transform sky = map.Find("Sky");
        if (sky != null)
        {
            Renderer[] renders = sky.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renders)
            {
                // r.material, unlike MeshRenderMaterial, gives each sky renderer its own material
                // copy, so the color change does not reach other objects sharing the material.
                if (r.material.shader.name == "Toon/Outline")
                {
                    float temp2 = isGray ? GRAY_VALUE / 255 : 1f;
                    Color skyColor = new Color(val, val, val, 1.0f);
                    r.material.color = skyColor;
                }
            }
        }
    }
    /// <summary>
    /// 设置模型的透明度
    /// </summary>
    /// <param name="a">透明度</param>
    public static void SetActorAlpha(GameObject go, float a)
    {
        // For each skinned renderer, rgb resets to 0.6666667 and alpha takes a. Below 1, the
        // Toon/Outline shader is swapped for Outline_Alpha from Resources. At 1 or more, alpha is
        // held at 1 and Toon/Outline_Alpha is swapped back to Outline.
        SkinnedMeshRenderer[] mrs = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer m in mrs)
        {
            float val = 0.6666667F;
            Color temp = new Color(val, val, val, 1.0f);
            string shaderName = Function.MeshRenderMaterial(m).shader.name;
            if (a < 1)
            {
                temp.a = a;
                if (shaderName == "Toon/Outline")
                {
                    Function.MeshRenderMaterial(m).shader = Resources.Load("Shader/Outline_Alpha", typeof(Shader)) as Shader;
                }
            }
            else
            {
                temp.a = 1;
                if (shaderName == "Toon/Outline_Alpha")
                {
                    Function.MeshRenderMaterial(m).shader = Resources.Load("Shader/Outline", typeof(Shader)) as Shader;
                }
            }
            Function.MeshRenderMaterial(m).color = temp;
        }
        // A child named shadow, when present, gets alpha a unclamped on its MeshRenderer's
        // material, keeping its rgb.
        if (go.transform.Find("shadow") != null)
        {
            MeshRenderer mr = go.transform.Find("shadow").GetComponent<MeshRenderer>();
            Color color = Function.MeshRenderMaterial(mr).color;
            color.a = a;
            Function.MeshRenderMaterial(mr).color = color;
        }
    }

    /// <summary>
    /// 设置地图的透明度
    /// </summary>
    /// <param name="a">透明度</param>
    public static void SetMapAlpha(GameObject go, float a)
    {
        MeshRenderer[] mrs = go.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in mrs)
        {
            // Any material whose shader is not named Transparent/Diffuse gets the Alpha-Diffuse
            // shader from Resources. The color read before the swap is written back only when its
            // alpha differs from a.
            string shaderName = Function.MeshRenderMaterial(m).shader.name;
            Color color = Function.MeshRenderMaterial(m).color;
            if (shaderName != "Transparent/Diffuse")
            {
                Function.MeshRenderMaterial(m).shader = Resources.Load("Shader/Alpha-Diffuse", typeof(Shader)) as Shader;
            }
            if (color.a != a)
            {
                color.a = a;
                Function.MeshRenderMaterial(m).color = color;
            }
        }
    }

    public static Material MeshRenderMaterial(Renderer render)
    {
        // Edits through this shared material reach every renderer that uses it, not a per-renderer
        // instance.
        return render.sharedMaterial;
    }

    public static int[] StringArrayToIntArray(string[] stringarray)
    {
        int[] array = new int[stringarray.Length];
        for (int i = 0; i < stringarray.Length; i++)
        {
            // int.Parse throws on text that is not an integer; an empty input array gives an empty
            // result.
            array[i] = int.Parse(stringarray[i]);
        }
        return array;
    }

    public static float[] StringArrayToFloatArray(string[] stringarray)
    {
        float[] array = new float[stringarray.Length];
        for (int i = 0; i < stringarray.Length; i++)
        {
            // float.Parse follows the current culture, so the decimal separator depends on the
            // device locale.
            array[i] = float.Parse(stringarray[i]);
        }
        return array;
    }

    public static void DestroyChildren(Transform transform)
    {
        if (transform != null)
        {
            // Runs from the last child down because DestroyImmediate removes each child at once,
            // which would shift the indices of a forward loop.
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                Transform child = transform.GetChild(i);
                if (child != null && child.gameObject != null)
                    UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
    }

    //字符串分割
    public static System.Collections.ArrayList Split(string str, string separator, params string[] separators)
    {
        // Splits by separator, then splits every piece by each further separator in turn, dropping
        // empty entries at every level. Example: "1,2;3,4" with ";" then "," gives
        // [["1","2"],["3","4"]]. With no extra separators, the list holds strings.
        System.Collections.ArrayList rs = new System.Collections.ArrayList(str.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        if (separators.Length > 0)
        {
            // tmpal tracks the innermost lists. Each piece is replaced in its parent list by its
            // split result. That result takes the parent's slot in tmpal when it comes from the
            // first piece, and is appended for later pieces.
            System.Collections.Generic.List<System.Collections.ArrayList> tmpal = new System.Collections.Generic.List<System.Collections.ArrayList>();
            tmpal.Add(rs);

            foreach (string s in separators)
            {
                // Captured before the loop, so lists appended during this pass are split only by
                // the next separator.
                int al_count = tmpal.Count;
                for (int n = 0; n < al_count; n++)
                {
                    System.Collections.ArrayList al = tmpal[n];
                    for (int i = 0; i < al.Count; i++)
                    {
                        System.Collections.ArrayList res = new System.Collections.ArrayList(((string)al[i]).Split(new string[] { s }, StringSplitOptions.RemoveEmptyEntries));
                        al[i] = res;
                        if (i == 0) { tmpal[n] = res; }
                        else { tmpal.Add(res); }
                    }
                }
            }
        }
        return rs;
    }

    public static void SetGray(GameObject go, bool isGray)
    {
        // Same z encoding as SetGary, on a GameObject; a null go is ignored.
        if (go != null)
        {
            Vector3 pos = go.transform.localPosition;
            pos.z = isGray ? 1 : 0;
            go.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// 世界坐标 转换 屏幕坐标
    /// </summary>
    public static Vector3 WorldPointToUIPoint(Vector3 point)
    {
        // Projects the point to the screen through Camera.main, then back into world space through
        // the UI camera at UI Root (2D)/Camera, dropping z. Gives Vector3.zero when that object
        // has no Camera component.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
        Camera uiCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
        if (uiCamera == null) { return Vector3.zero; }
        Vector3 point3d = uiCamera.ScreenToWorldPoint(screenPoint);
        Vector3 posXY = new Vector3(point3d.x, point3d.y, 0);
        return posXY;
    }

    /// <summary>
    /// 是否背包满了。
    /// </summary>
    public static bool isBagMax()
    {
        // Reads Global.Player, so a player must be set.
        if (!Global.Player.HasEmptySlot())
        {
            return true;
        }
        return false;
    }

    public static void CleanNotification()
    {
    }

    /// <summary>
    /// 本地推送; 
    /// </summary>
    /// <param name="isRepeatDay">是否每天重复</param>
    public static void NotificationMessage(string message, int hour, bool isRepeatDay)
    {
        // Builds today's date at the given hour with minute and second 0; an hour outside 0 to 23
        // makes the DateTime constructor throw.
        int year = DateTime.Now.Year;
        int month = DateTime.Now.Month;
        int day = DateTime.Now.Day;
        DateTime setDate = new DateTime(year, month, day, hour, 0, 0);
        NotificationMessage(message, setDate, isRepeatDay);
    }

    public static void NotificationMessage(string message, System.DateTime newDate, bool isRepeatDay)
    {
    }

    /// <summary>
    /// 地址转换资源名称；
    /// </summary>
    public static string DataPathToAssetPath(string path)
    {
        // On the Windows editor, paths use backslashes, so the part from the first Assets\ is
        // kept; elsewhere it is kept from Assets/. Example: D:\game\Assets\a.png gives
        // Assets\a.png. With no such marker, IndexOf returns -1 and Substring throws.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return path.Substring(path.IndexOf("Assets\\"));
        }
        else
        {
            return path.Substring(path.IndexOf("Assets/"));
        }
    }

    public static string AssetPathToDataPath(string path)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Prefixes the project folder, the parent of Application.dataPath. Example: dataPath
            // /p/Assets and Assets/a.png give /p/Assets/a.png.
            return (System.IO.Path.GetDirectoryName(Application.dataPath) + "/" + path.Substring(path.IndexOf("Assets\\")));
        }
        else
        {
            return (System.IO.Path.GetDirectoryName(Application.dataPath) + "/" + path.Substring(path.IndexOf("Assets/")));
        }
    }

#region 平台关联

    /// <summary>
    /// 生成一个唯一ID
    /// </summary>
    public static string GetUniqueID()
    {
        // The first call stores an id under the PlayerPrefs key ID, and every later call returns
        // that stored value. The id joins language, platform, and hex of the seconds since
        // startDate, Time.time in microseconds and a random number below 1000000000.
        const string key = "ID";
        System.Random rd = new System.Random();
        System.DateTime startDate = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double seconds = (System.DateTime.UtcNow - startDate).TotalSeconds;
        string id = Application.systemLanguage + "-" + Application.platform + "-" + string.Format("{0:X}", System.Convert.ToInt32(seconds)) + "-" + string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1000000)) + "-" + string.Format("{0:X}", rd.Next(1000000000));
        // The candidate is built on every call but used only when no id is stored yet.
        if (PlayerPrefs.HasKey(key))
        {
            id = PlayerPrefs.GetString(key);
        }
        else
        {
            PlayerPrefs.SetString(key, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    public static string FormatTime(int sec)
    {
        // Splits seconds into hours, minutes and seconds, each padded to two digits. Example: 3725
        // gives 1, 2 and 5, so "01:02:05"; 360000 gives "100:00:00".
        int h = sec / 3600;
        int m = (sec - h * 3600) / 60;
        int s = sec - h * 3600 - m * 60;
        string strH = h < 10 ? "0" + h : h.ToString();
        string strM = m < 10 ? "0" + m : m.ToString();
        string strS = s < 10 ? "0" + s : s.ToString();
        return strH + ":" + strM + ":" + strS;
    }

    /// <summary>
    /// 得到当前NGUI对象屏幕坐标
    /// </summary>
    public static Rect GetNGUIObjectRect(GameObject go)
    {
        // Uses the camera for the object's layer and the NGUI widget bounds under go in world
        // space. In Unity screen space the min corner is lower left, so the rect starts there and
        // extends toward max.
        Camera cam = NGUITools.FindCameraForLayer(go.layer);
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
        Vector3 topLeft = cam.WorldToScreenPoint(b.min);
        Vector3 dowRight = cam.WorldToScreenPoint(b.max);
        return new Rect(topLeft.x, topLeft.y, dowRight.x - topLeft.x, dowRight.y - topLeft.y);
    }
    #endregion
}
