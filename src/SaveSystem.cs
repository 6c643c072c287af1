/*
 * Saves up to nine entries of the shared UIObjects results dictionary to PlayerData.dat in Unity's
 * persistent data path with BinaryFormatter, and restores them at Start. Start fetches the
 * UIObjects global instance before loading, because both loading and saving read ui.results.
 * Loading always ends by saving, so the file is rewritten after each load, or created if it was
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    UIObjects ui;
    /// <summary>
    /// Set only by the first Awake, so later instances leave the global reference unchanged.
    /// </summary>
    private static SaveSystem instance;


    void Start()
    {
        ui = UIObjects.globalInstance;
        LoadState();
    }
    public SaveSystem()
    {

    }
    public static SaveSystem globalInstance
    {
        get { return instance; }

    }


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void SaveState()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        System.IO.FileStream file;

        if (System.IO.File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
        {
            file = System.IO.File.Open(Application.persistentDataPath + "/PlayerData.dat", System.IO.FileMode.Open);
        }
        else
        {
            file = System.IO.File.Create(Application.persistentDataPath + "/PlayerData.dat");
        }

        PlayerData pdata = new PlayerData();
        int count=0;
        foreach (KeyValuePair<int, string> se in ui.results)
        {
            pdata.scores.Add(se.Key, se.Value);
            count++;
            // Count reaches 9 right after the ninth entry is added, so at most nine scores are
            // written.
            if (count>8)
            {
                break;
            }
        }

        bf.Serialize(file, pdata);
        file.Close();

    }

    public void LoadState()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        if (System.IO.File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
        {
            // Creating the dictionary here lets the Add calls below work when results was never
            // assigned.
            if (ui.results == null)
            {

                ui.results = new Dictionary<int, string>();
                ui.results.Clear();
            }
            System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/PlayerData.dat", System.IO.FileMode.OpenOrCreate);

            // The as cast yields null if the file holds some other type.
            PlayerData pdata = bf.Deserialize(file) as PlayerData;

            file.Close();
            int count = 0;
            foreach (KeyValuePair<int, string> se in pdata.scores)
            {
                ui.results.Add(se.Key, se.Value);
                count++;
                if (count > 8)
                {
                    break;
                }
            }
            
        }
        else
        {
            Debug.Log("No save data found");
        }
        // Runs on both branches, writing the current results back.
        SaveState();
    }

    }
