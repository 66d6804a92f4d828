/*
 * Reads and rewrites the plain-text data files under Unity's StreamingAssets folder: player
 * profiles in Profiles, level blocks in ModuleMaterial and per-player pacing rules in AISettings.
 * Profile lines take the form tab, key, ':' and value. The profile writers read the whole file,
 * edit the lines whose key matches and write the file back. The methods that edit one profile find
 * it through the static AIDirector.player, so they act on whichever player that field names at
 * call time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

public class DataPacker : MonoBehaviour
{
    public static void packData(string profileName, string data){

    }

    /// <summary>
    /// Restores pacing, skill, finished levels and session count to their starting values, and
    /// leaves other lines, such as the player line, unchanged.
    /// </summary>
    public static void resetPlayerData() {
        Debug.Log("Reseting Player Data");
        string playerProfile = Application.streamingAssetsPath + "/Profiles/" + AIDirector.player + ".txt";
        string[] playerLines = File.ReadAllLines(playerProfile);

        for(int i = 0 ; i < playerLines.Length; i++) {
            string[] line = playerLines[i].Trim().Split(char.Parse(":"));
            if(line[0] == "pacing") {
                playerLines[i] = "\tpacing:stay";
            }else if (line[0] == "skill") {
                playerLines[i] = "\tskill:beginner";
            }else if (line[0] == "finishedLevels") {
                playerLines[i] = "\tfinishedLevels:";
            }else if (line[0] == "sessionFinishedLevelCount") {
                playerLines[i] = "\tsessionFinishedLevelCount:0";
            }
        }
        File.WriteAllLines(playerProfile, playerLines);
    }

    /// <summary>
    /// Only the first skill line is replaced, and the tab prefix keeps the profile's indentation.
    /// </summary>
    public static void changePlayerLevel(string newPlayerLevel) {
        Debug.Log("Changed Player Level To: " + newPlayerLevel);
        string playerProfile = Application.streamingAssetsPath + "/Profiles/" + AIDirector.player + ".txt";
        string[] playerLines = File.ReadAllLines(playerProfile);

        for(int i = 0 ; i < playerLines.Length; i++) {
            string[] line = playerLines[i].Trim().Split(char.Parse(":"));
            if(line[0] == "skill") {
                playerLines[i] = "\tskill:" + newPlayerLevel;
                break;
            }
        }

        File.WriteAllLines(playerProfile, playerLines);
    }

    public static void changePlayerPacing(string newPlayerPacing) {
        Debug.Log("Changed Player Pacing To: " + newPlayerPacing);
        string playerProfile = Application.streamingAssetsPath + "/Profiles/" + AIDirector.player + ".txt";
        string[] playerLines = File.ReadAllLines(playerProfile);

        for(int i = 0 ; i < playerLines.Length; i++) {
            string[] line = playerLines[i].Trim().Split(char.Parse(":"));
            if(line[0] == "pacing") {
                playerLines[i] = "\tpacing:" + newPlayerPacing;
                break;
            }
        }

        File.WriteAllLines(playerProfile, playerLines);
    }

    public static string LoadAIPacing(string playerName) {

        // The file pairs a "player:<name>" line with a pacing line directly after it. The value
        // after that next line's first ':' is returned, for example "0=stay,3=increase".
        string[] defaultPacingLines = File.ReadAllLines(Application.streamingAssetsPath + "/AISettings/defaultPacing.txt");

        for(int i = 0; i < defaultPacingLines.Length; i++) {
            string[] line = defaultPacingLines[i].Trim().Split(char.Parse(":"));
            if(line[0] == "player" && line[1] == playerName) {

                string[] pacingLine = defaultPacingLines[i+1].Split(char.Parse(":"));
                return pacingLine[1];
            }
        }
        // A player with no matching line yields "", which AIDirector still splits into one entry.
        return"";
    }

    /// <summary>
    /// Covers every .txt profile in the folder, not only the current player.
    /// </summary>
    public static void resetPlayerLevelsFinished() {
        //Read every player login file. Set sessionFinishedLevelCount to 0.
        string[] playerProfiles = Directory.EnumerateFiles(Application.streamingAssetsPath + "/Profiles/", "*.txt").ToArray();
        foreach(string i in playerProfiles) {
            string[] playerLines = File.ReadAllLines(i);

            for(int j = 0; j < playerLines.Length; j++) {
                string[] line = playerLines[j].Trim().Split(char.Parse(":"));
                if(line[0] == "sessionFinishedLevelCount") {
                    playerLines[j] = "\tsessionFinishedLevelCount:0";
                }
            }
            File.WriteAllLines(i, playerLines);
        }

    }

    /// <summary>
    /// levelData is one "name-scores-tags" entry, so its fields cannot contain ':', ';' or '-',
    /// which the readers split on. It is appended to finishedLevels with a ';' separator unless the
    /// list is empty, and sessionFinishedLevelCount goes up by one. Example: an empty
    /// finishedLevels line plus "A-0.5,1-loops" becomes finishedLevels:A-0.5,1-loops.
    /// </summary>
    public static void packPlayerFinishLevel(string levelData) {
        string playerProfile = Application.streamingAssetsPath + "/Profiles/" + AIDirector.player + ".txt";
        string[] playerLines = File.ReadAllLines(playerProfile);

        for(int i = 0 ; i < playerLines.Length; i++) {
            string[] line = playerLines[i].Trim().Split(char.Parse(":"));
            if(line[0] == "finishedLevels") {
                //Read all levels until the level data password is found
                string[] tempLevelData = line[1].Split(char.Parse(";"));
                string tempPassword = levelData.Split(char.Parse("-"))[0];
                foreach(string j in tempLevelData) {
                    if(j.Split(char.Parse("-"))[0] == tempPassword) {
                        break;
                    }
                }
                if(line.Length >= 2 && line[1] != "") {
                    levelData = ";" + levelData;
                    playerLines[i] += levelData;
                }else {
                    playerLines[i] += levelData;
                }
            }else if(line[0] == "sessionFinishedLevelCount") {
                int amount = int.Parse(line[1]);
                amount+=1;
                // The line is rebuilt with a leading tab, matching the other writers.
                playerLines[i] = "\t" + line[0] + ":" + amount;
            }
        }
        File.WriteAllLines(playerProfile, playerLines);
    }

    /// <summary>
    /// Returns the lines from the one equal to "name:&lt;id&gt;" or "player:&lt;id&gt;" up to just
    /// before the next "}". Lines are trimmed and joined with '\n', and the last newline is
    /// removed. The start line itself is included. Returns "" when no line matches.
    /// </summary>
    public static string unpackData(string directory, string fileName, string identifier){
        StreamReader minigameData = new StreamReader(Application.streamingAssetsPath + "/" + directory + "/" + fileName);

        string toFind = "";
        if(directory == "ModuleMaterial") {
            toFind = "name:" + identifier;
        }else if(directory == "Profiles") {
            toFind = "player:" + identifier;
        }

        if(toFind == "") {
            Debug.Log("Error: Directory Not Found");
        }

        string data = "";
        bool found = false;
        while(minigameData.Peek() != -1){ 
            string minigameLine = "";
            minigameLine = minigameData.ReadLine().Trim();
            // A later line equal to toFind starts another capture, so repeated identifiers return
            // their blocks joined. The "}" line turns capture off before the append check, so it
            // is never included.
            if(minigameLine == toFind){
                found = true;
            }else if(minigameLine == "}"){
                found = false;
            }
            if(found == true){
                data = data + minigameLine + "\n";
            }
            
            
        }

        minigameData.Close();

        if(data.Length > 0) {
            data = data.Remove(data.Length - 1, 1);
        }
        return data;
    }

    /// <summary>
    /// Collects one (name, difficulty, tags) tuple per "{" block of a level file, keeping only the
    /// text after the first ':' on each line. The tags line closes the entry, so it must follow
    /// name and difficulty, and lines after it up to the next "{" are ignored. A block without a
    /// tags line stays open, so its name and difficulty carry into the next block unless that block
    /// sets them.
    /// </summary>
    public static List<(string, string, string)> unpackAILevelData(string directory, string fileName){
        StreamReader minigameData = new StreamReader(Application.streamingAssetsPath + "/" + directory + "/" + fileName);

        if(minigameData == null) {
            Debug.Log("FILE NOT FOUND");
        }

        List<(string, string, string)> levelInfoPack = new List<(string, string, string)>();
        bool start = false;

        string minigameName = "";
        string minigameDifficulty = "";
        string minigameTags = "";

        string minigameLine = "";
        while(minigameData.Peek() != -1){ 
            minigameLine = minigameData.ReadLine().Trim();
            if(start){
                string[] minigameInfo = minigameLine.Split(char.Parse(":"));

                if(minigameInfo[0] == "name") {
                    minigameName = minigameInfo[1];
                }else if(minigameInfo[0] == "difficulty") {
                    minigameDifficulty = minigameInfo[1];
                }else if(minigameInfo[0] == "tags") {
                    //has to be last thing added
                    minigameTags = minigameInfo[1];
                    levelInfoPack.Add((minigameName, minigameDifficulty, minigameTags));

                    start = false;
                    minigameName = "";
                    minigameDifficulty = "";
                    minigameTags = "";

                    minigameLine = "";
                }
            }else if(minigameLine == "{") {
                start = true;
            }
        }

        minigameData.Close();

        return levelInfoPack;
    }

}
