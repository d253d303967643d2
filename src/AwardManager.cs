/*
 * Keeps one award string per level in awardcontainer and stores it in award.txt under the
 * persistent data path, one entry per line. Start calls LoadGame, which either creates the file
 * from a template of NUMOFLEVELS "none" entries or appends each stored line to the list. SaveGame
 * writes the list back out. ReadAwardEntry turns each entry into the colours of three KeyAward
 * images on the matching level object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
public class AwardManager : MonoBehaviour {
    const int NUMOFLEVELS = 10;
    public List<string> awardcontainer;
	void Start () {
        print("Name of path = " + Application.persistentDataPath);
        LoadGame();
	}

    /// <summary>
    /// Writes the "none" entries to the open writer and adds them to the list, so the list and the
    /// file start with the same entries. The caller owns the writer and must close it.
    /// </summary>
    void CreateDefaultLevelTemplate(ref StreamWriter w)
    {
        for (int i = 0; i < NUMOFLEVELS; i++)
        {
            awardcontainer.Add("none");
            w.WriteLine("none");
        }
    }

    public void SaveGame()
    {
        //check file exists
        FileInfo file = new FileInfo(Application.persistentDataPath + "/award.txt");
        print("FILE SAVED TO :" + Application.persistentDataPath);
        StreamWriter writer;
        // A missing file gets the default template only while no awards are loaded; otherwise the
        // file is written from the list below.
        if (!file.Exists && awardcontainer.Count == 0)
        {    
            writer = file.CreateText();
            CreateDefaultLevelTemplate(ref writer);
            print("FILE DOES NOT EXIST, CREATED 1 FILE");
        }
        else
        {
            // The file is deleted and written again from the list, so entries removed from the
            // list are also gone from disk. An existing file with an empty list ends up empty.
            file.Delete();
            writer = file.CreateText();
            //loop till index = num of existing templates
            for (int i = 0; i < awardcontainer.Count; i++)
            {
                writer.WriteLine(awardcontainer[i]);
            }
            print("FILE EXISTS, DESTROY CURRENT FILE AND RECREATE DATA");
        }
        // Closing flushes the buffered lines. Without it the file can be left short or empty.
        writer.Close();
    }

    public void LoadGame()
    {
        FileInfo file = new FileInfo(Application.persistentDataPath + "/award.txt");
        if (!file.Exists) //if no file was found then generate new template
        {
            print("Load Failed, creating file");
            StreamWriter writer = file.CreateText();
            CreateDefaultLevelTemplate(ref writer);
            writer.Close();
        }
        else
        {
            print("File found: loading");
            // ReadLine drops the line endings, and each line is added even when blank. Entries are
            // appended to the list as it stands.
            StreamReader reader = File.OpenText(Application.persistentDataPath + "/award.txt");//open file
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                awardcontainer.Add(line);
            }
            reader.Close();
        }
    }

    public  void ReadAwardEntry(string pathname)
    {
        for (int i = 0; i < awardcontainer.Count; i++)
        {
            // Any stray carriage return or newline is removed so that "bronze\r" still matches
            // "bronze".
            string data = awardcontainer[i].Replace("\r",string.Empty).Replace("\n", string.Empty); ;
            // List index i goes with the object named "Level" plus i+1, so index 0 drives
            // "Level1".
            GameObject level = GameObject.Find("Level" + (i+1));
            // Awards light KeyAward images yellow in order: bronze lights one, silver two and gold
            // all three. Any other string leaves the colours as they are.
            if (data == "none") //IF AWARD NOT BEEN OBTAINED BEFORE NO CHANGE
            {
                level.transform.FindChild("KeyAward1").GetComponent<Image>().color = Color.white;
                level.transform.FindChild("KeyAward2").GetComponent<Image>().color = Color.white;
                level.transform.FindChild("KeyAward3").GetComponent<Image>().color = Color.white;
            }
            else if (data == "bronze")
            {
                level.transform.FindChild("KeyAward1").GetComponent<Image>().color = Color.yellow;
                level.transform.FindChild("KeyAward2").GetComponent<Image>().color = Color.white;
                level.transform.FindChild("KeyAward3").GetComponent<Image>().color = Color.white;
            }
            else if (data == "silver")
            {
                level.transform.FindChild("KeyAward1").GetComponent<Image>().color = Color.yellow;
                level.transform.FindChild("KeyAward2").GetComponent<Image>().color = Color.yellow;
                level.transform.FindChild("KeyAward3").GetComponent<Image>().color = Color.white;
            }
            else if( data == "gold")
            {
                level.transform.FindChild("KeyAward1").GetComponent<Image>().color = Color.yellow;
                level.transform.FindChild("KeyAward2").GetComponent<Image>().color = Color.yellow;
                level.transform.FindChild("KeyAward3").GetComponent<Image>().color = Color.yellow;
            }
        }
    }
}
