/*
 * Stores the best star count for each of 15 levels in a JSON file, read and written with
 * JsonUtility. Awake places the file under the project data folder when IsComputer is set,
 * otherwise under persistent data. InitJson writes a default file only if none exists, so LoadJson
 * has data to return afterwards. LoadJson rereads the whole file on every call and returns null
 * while the file is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 抽象的对象必须与json数据结构相同包括顺序
/// </summary>
[System.Serializable]
public class PFJson
{
    public List<PFData> PFDatas = new List<PFData>();
}

[System.Serializable]
public class PFData
{
    public int Level;
    public int Star;
}


public class PFJsonConfig : Singleton<PFJsonConfig>
{
    public bool IsComputer;
    private string _path;

    private string _pathJson;
    private PFJson _pFJson;
    // Start is called before the first frame update
    private void Awake()
    {
        if (IsComputer)
        {
            _path = Application.dataPath + "/PFJsonConfig.Json";
        }
        else
        {
            _path = Application.persistentDataPath + "/PFJsonConfig.Json";
        }

        InitJson();
        Debug.Log(LoadJson().PFDatas.Count);
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="level"></param>
    /// <param name="star"></param>
    public void SetJson(int level, int star)
    {
        _pFJson = LoadJson();
        // Keeps the best result. With 2 stars stored, a new 3 is saved, an equal 2 is rewritten,
        // and a new 1 leaves the file untouched. The level is used as a list position, which
        // matches Level because InitJson adds levels in order from 0 to 14.
        if (_pFJson.PFDatas[level].Star <= star)
        {
            _pFJson.PFDatas[level].Star = star;
            SaveJson(_pFJson);
        }
    }

    /// <summary>
    /// 读取数据
    /// </summary>
    /// <returns></returns>
    public PFJson LoadJson()
    {
        if (!File.Exists(_path))
            return null;

        _pathJson = File.ReadAllText(_path);
        PFJson json = JsonUtility.FromJson<PFJson>(_pathJson);
        return json;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitJson()
    {
        if (File.Exists(_path))
            return;

        PFJson pFJson = new PFJson();
        for (int i = 0; i < 15; i++)
        {
            PFData pFData = new PFData();
            pFData.Level = i;
            // Every level starts with one star.
            pFData.Star = 1;
            pFJson.PFDatas.Add(pFData);
        }
        Debug.Log("初始化数据");
        SaveJson(pFJson);
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="pFJson"></param>
    private void SaveJson(PFJson pFJson)
    {
        string str = JsonUtility.ToJson(pFJson);
        File.WriteAllText(_path, str, Encoding.UTF8);
        Debug.Log("数据保存成功");
    }
}
