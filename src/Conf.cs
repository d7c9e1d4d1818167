using LitJson;
using UnityEngine;

/// <summary>
/// The game's data from Resources Conf/, each loaded on first use.
/// </summary>
public class Conf
{
    private static JsonData _mapJD;
    private static JsonData _branchMapJD;
    private static LevelItems _levelItems;
    private static StoriesItems _storiesItems;

    /// <summary>The main levels: {"levels":[...]}, index = id - 1001.</summary>
    public static JsonData mapJD
    {
        get
        {
            if (_mapJD == null)
            {
                _mapJD = Load<JsonData>("Conf/levels");
            }
            return _mapJD;
        }
    }

    /// <summary>The side stories' levels: {"levels":[...]}, index = id - 2001.</summary>
    public static JsonData branchMapJD
    {
        get
        {
            if (_branchMapJD == null)
            {
                _branchMapJD = Load<JsonData>("Conf/branchLevels");
            }
            return _branchMapJD;
        }
    }

    public static LevelItems levelItems
    {
        get
        {
            if (_levelItems == null)
            {
                _levelItems = new LevelItems();
            }
            return _levelItems;
        }
    }

    public static StoriesItems storiesItems
    {
        get
        {
            if (_storiesItems == null)
            {
                _storiesItems = Load<StoriesItems>("Conf/stories");
            }
            return _storiesItems;
        }
    }

    /// <summary>
    /// Reads a json TextAsset: as JsonData, or mapped onto T's public fields.
    /// </summary>
    public static T Load<T>(string path)
    {
        string text = Resources.Load<TextAsset>(path).text;
        if (typeof(T) == typeof(JsonData))
        {
            return (T)(object)JsonMapper.ToObject(text);
        }
        return JsonMapper.ToObject<T>(text);
    }
}
