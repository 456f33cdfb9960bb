/*
 * Saves GameData to one file under Unity's persistent data path with BinaryFormatter and loads it
 * back, falling back to fresh defaults. saveData overwrites the file. loadData deserializes it,
 * deletes the file if reading throws, and discards any result that is not marked created or whose
 * version differs from a new GameData's. The constructor and Initialize both create the formatter,
 * so either can run first.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;

public class MainMenuInteractor : IMainMenuInteractor
{
    protected BinaryFormatter bf;
    private FileStream file;

    public MainMenuInteractor()
    {
        // Set before the formatter is built, so Mono uses its reflection-based serializer.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
         if(bf == null)
         {
             bf = new BinaryFormatter();
         }
    }

    public void Initialize(IMainMenuPresenter presenter)
    {
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        if (bf == null)
        {
            bf = new BinaryFormatter();
        }
    }

    public void saveData(GameData data)
    {
        // FileMode.Create truncates an existing file, so each save fully replaces the previous
        // one.
        file = File.Open(Application.persistentDataPath + @"/FileName.dat", FileMode.Create);
        bf.Serialize(file, data);
        file.Close();
    }

    public GameData loadData()
    {
        GameData data = new GameData();

        // A new GameData's version is the one this build expects, and a loaded file with any other
        // version is dropped below.
        int currentVersion = data.version;

        if (File.Exists(Application.persistentDataPath + @"/FileName.dat"))
        {
            file = File.Open(Application.persistentDataPath + @"/FileName.dat", FileMode.Open);
            try
            {
                data = (GameData)bf.Deserialize(file);
                file.Close();
            }
            catch
            {
                // The stream is closed before deleteData so the file can be removed, and data
                // stays the fresh, uncreated instance, which forces defaults below.
                file.Close();
                deleteData();
            }
        }

        if (!data.created || data.version != currentVersion)
        {
            data = new GameData();
            Debug.Log("created new Data File");
            data.resetToDefaults();
        }
        else
        {
            Debug.Log("Data File ver. " + currentVersion);
        }

        return data;
    }

    public void deleteData()
    {
        if (File.Exists(Application.persistentDataPath + @"/FileName.dat"))
        {
            File.Delete(Application.persistentDataPath + @"/FileName.dat");
            Debug.Log("Deleted");
        }
    }
}
