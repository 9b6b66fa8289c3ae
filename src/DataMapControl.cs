/*
 * Tools for the stored map and coin JSON files under Application.persistentDataPath. They create
 * the files with default content, delete them, unlock every map and level, and copy the files into
 * the project's Resources data folder. Create acts only when the file is absent and delete only
 * when it is present. Both open the data folder in the system file viewer. Saving and loading go
 * through extension.Utils with the same extra string argument each time.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class DataMapControl : MonoBehaviour
{
    public int numOfLevel = 7;
    public int numOfMap = 4;
    public int coinStart = 1000;

    public void DeleteDataMap()
    {
        if (File.Exists(Application.persistentDataPath + "/DataMap.json"))
        {
            // The folder is opened before the file is deleted.
            Application.OpenURL(Application.persistentDataPath);
            File.Delete(Application.persistentDataPath + "/DataMap.json");
            Debug.Log("Deleted file DataMap.json");
        }
        else
        {
            Debug.Log("File Not Found :DataMap.json");
        }
    }

    public void DeleteDataCoin()
    {
        if (File.Exists(Application.persistentDataPath + "/DataCoin.json"))
        {
            Application.OpenURL(Application.persistentDataPath);
            File.Delete(Application.persistentDataPath + "/DataCoin.json");
            Debug.Log("Deleted file DataCoin.json");
        }
        else
        {
            Debug.Log("File Not Found :DataCoin.json");
        }
    }

    public void CreateDataMap()
    {
        if (!File.Exists(Application.persistentDataPath + "/DataMap.json"))
        {
            List<DataLevel> listLevels = new List<DataLevel>();
            // Example with the defaults: seven levels with indices 0 to 6, each starting at status
            // 0.
            for (int j = 0; j < numOfLevel; j++)
            {
                listLevels.Add(new DataLevel(j, 0));
            }

            // Only the first level, and below it the first map, are set to status 1.
            listLevels[0].status = 1;

            List<DataMap> listMap = new List<DataMap>();

            for (int i = 0; i < numOfMap; i++)
            {
                // Maps are named from Map1, so the defaults give Map1 to Map4, each passed the
                // listLevels built above.
                listMap.Add(new DataMap("Map" + (i + 1), 0, listLevels));
            }

            listMap[0].status = 1;

            DataListMap listMaps = new DataListMap(listMap, 1);

            extension.Utils.SaveData("DataMap.json", listMaps, true, "pass");
            Application.OpenURL(Application.persistentDataPath);
            Debug.Log("File created DataMap.json");
        }
        else
        {
            Debug.Log("File exited");
        }
    }

    public void CreateDataCoin()
    {
        if (!File.Exists(Application.persistentDataPath + "/DataCoin.json"))
        {
            extension.Utils.SaveData("DataCoin.json", new DataCoin(coinStart), true, "pass");
            Application.OpenURL(Application.persistentDataPath);
            Debug.Log("File created DataCoin.json");
        }
        else
        {
            Debug.Log("File exitedDataCoin.json");
        }
    }

    public void OpenFullMap()
    {
        DataListMap LM = null;
        // DataMap.json must load into LM, because the loops below dereference it.
        extension.Utils.LoadGameData("DataMap.json", ref LM, "pass");
        // Sets status 1 on every map and every level, then writes the file back.
        foreach (DataMap map in LM.listStage)
        {
            map.status = 1;
            foreach (DataLevel level in map.listLevel)
            {
                level.status = 1;
            }
        }
        extension.Utils.SaveData("DataMap.json", LM, true, "pass");
    }

    public void CopyFileMapToResource()
    {
        CopyToResource("DataMap.json");
    }

    public void CopyFileCoinToResource()
    {
        CopyToResource("DataCoin.json");
    }
    private void CopyToResource(string nameFile)
    {
        string textData = File.ReadAllText(Application.persistentDataPath + "/" + nameFile);
        // Overwrites any file of the same name in Games/Resources/Data under Application.dataPath.
        File.WriteAllText(Application.dataPath + "/Games/Resources/Data/" + nameFile, textData);
    }


}
