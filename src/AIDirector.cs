/*
 * Chooses the next two minigame levels for the current player and adjusts the player's stored
 * skill rank and pacing from their finished-level history. Start runs loadAIData, then
 * loadPlayerData, then loadMiniGames. The first reads the default pacing rules. The second parses
 * the profile and may promote, demote or re-pace the player through DataPacker. The third picks
 * levels using the skill and pacing that result. The choices leave this component through the
 * static levelN, levelNDifficulty and levelNTooltipInfo strings, and several methods parse
 * finished levels stored as ';'-separated entries of the form name-scores-tags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
public class AIDirector : MonoBehaviour
{
    /// <summary>
    /// Profile identifier. It is used as it stands to find the default pacing rules and the profile
    /// block, then replaced by the value on the profile's player line. DataPacker builds the
    /// profile file path from it.
    /// </summary>
    public static string player = "test";
    /// <summary>
    /// Holds "minigameFile,levelName". loadMiniGames clears it and then overwrites it, so this
    /// initial value applies only until Start runs.
    /// </summary>
    public static string level1 = "DragAndDrop.txt,Programming2";
    /// <summary>
    /// Text after "difficulty:" in the chosen level's block. The line is trimmed before splitting,
    /// but spaces right after the colon are kept.
    /// </summary>
    public static string level1Difficulty = "";
    /// <summary>
    /// Text after "tags:" in the chosen level's block, set by setLevelToolTipInfo.
    /// </summary>
    public static string level1TooltipInfo = "";

    public static string level2 = "DragAndDrop.txt,Python1";
    public static string level2Difficulty = "";
    public static string level2TooltipInfo = "";

    /// <summary>
    /// loadMiniGames leaves this empty because it chooses only two levels, which makes
    /// setLevelToolTipInfo stop before reading a third level.
    /// </summary>
    public static string level3 = "DragAndDrop.txt,Python1";
    public static string level3Difficulty = "";
    public static string level3TooltipInfo = "";

    /// <summary>
    /// The finished-level count is appended to the label's existing text rather than replacing it.
    /// </summary>
    [SerializeField] TextMeshProUGUI finishedLevelCountText;
    string playerInfo = "";
    string playerPacing = "";
    string playerSkill = "";
    /// <summary>
    /// Number of levels finished in the current session, compared against the count in each
    /// defaultPacing rule.
    /// </summary>
    int playerSessionFinishedLevels;

    string[] playerLevels;
    /// <summary>
    /// Candidate files under ModuleMaterial. loadMiniGames draws from them at random, and its last
    /// fallback reads index 0 and index 1 directly, so at least two entries are needed.
    /// </summary>
    string[] minigameFileNames = { "DragAndDrop.txt", "Matching.txt" };
    /// <summary>
    /// Rules of the form "count=pacing", for example "3=increase".
    /// </summary>
    string[] defaultPacing;

    /// <summary>
    /// Ranks above each rank, nearest first, so [0] is the next rank up. Master maps to a single
    /// "", so promotion has to be guarded against master.
    /// </summary>
    Dictionary<string, List<string>> levelUpDict = new Dictionary<string, List<string>>() {
        { "beginner", new List<string>() { "novice", "experienced", "expert", "master" } },
        { "novice", new List<string>() { "experienced", "expert", "master" } },
        { "experienced", new List<string>() { "expert", "master" } },
        { "expert", new List<string>() { "master" } },
        { "master", new List<string>() { "" } }
    };
    /// <summary>
    /// Ranks below each rank, nearest first, so [0] is the next rank down. Beginner maps to a
    /// single "", so demotion has to be guarded against beginner.
    /// </summary>
    Dictionary<string, List<string>> levelDownDict = new Dictionary<string, List<string>>() {
        { "beginner", new List<string>() { "" } },
        { "novice", new List<string>() { "beginner" } },
        { "experienced", new List<string>() { "novice", "beginner" } },
        { "expert", new List<string>() { "experienced", "novice", "beginner" } },
        { "master", new List<string>() { "expert", "experienced", "novice", "beginner" } }
    };

    /// <summary>
    /// The order matters. loadAIData looks up pacing rules with the incoming player value before
    /// loadPlayerData replaces it. loadMiniGames needs the skill and pacing that loadPlayerData may
    /// have just changed.
    /// </summary>
    void Start()
    {
        loadAIData();
        loadPlayerData();   //This is set in the main menu scene
        loadMiniGames();    //Based on player levels, adjust what minigames to load
    }
    void loadPlayerData() {

        // The block starts with the "player:<id>" line itself. After tag stripping, index 0 holds
        // the id, followed by pacing, skill, finishedLevels and sessionFinishedLevelCount in that
        // order.
        playerInfo = DataPacker.unpackData("Profiles", player + ".txt", player);
        string[] playerInfoSplit = playerInfo.Split(char.Parse("\n"));
        // Indices 0 to 4 are read below, so the block needs at least five lines.
        if (playerInfoSplit.Length < 4) {
            Debug.Log("ERROR: Not enough lines in player profile");
        }
        //Remove tags
        for(int i = 0; i < playerInfoSplit.Length; i++) {
            // A line whose value contains another ':' splits into more than two parts and is
            // blanked, just like a line with no tag.
            string[] j = playerInfoSplit[i].Split(char.Parse(":"));
            if (j.Length == 2) {
                playerInfoSplit[i] = j[1];
            } else {
                playerInfoSplit[i] = "";
            }
            
        }
        player = playerInfoSplit[0];
        playerPacing = playerInfoSplit[1];      
        playerSkill = playerInfoSplit[2];
        // An empty finishedLevels value still splits into one "" entry, so a new player has Length
        // 1. The count check below and pickValidModules both rely on this.
        playerLevels = playerInfoSplit[3].Split(char.Parse(";"));
        playerSessionFinishedLevels = int.Parse(playerInfoSplit[4]);
        if (playerLevels.Length > 0 && playerLevels[0] != "") {
            finishedLevelCountText.text += playerLevels.Length;
        }else {
            finishedLevelCountText.text += "0";
        }
        // Both calls may rewrite the profile and change playerSkill or playerPacing before
        // loadMiniGames reads them.
        decidePlayerLevel();
        decidePlayerPacing();
    }

    void loadAIData() {
        // Returns "" when defaultPacing.txt has no line for this player, which leaves a single
        // empty rule.
        string defaultPacingString = DataPacker.LoadAIPacing(player);
        defaultPacing = defaultPacingString.Split(char.Parse(","));
    }

    void loadMiniGames() {
        // These are cleared first, so if every level has been played and the method returns early,
        // all three slots stay empty.
        level1 = "";
        level1Difficulty = "";
        level1TooltipInfo = "";
        level2 = "";
        level2Difficulty = "";
        level2TooltipInfo = "";
        level3 = "";
        level3Difficulty = "";
        level3TooltipInfo = "";
        int gameAmount = minigameFileNames.Length;

        List<string> gameFiles = new List<string>();

        for(int i = 0; i < 3; i++){
            // Draws are made with replacement, so both kept picks may name the same file. In that
            // case the file's levels are found a second time and skipped as duplicates.
            int gameChoice = UnityEngine.Random.Range(0,gameAmount);
            gameFiles.Add(minigameFileNames[gameChoice]);
        }

        // Only two of the three draws are used. The first is dropped so that gameFiles matches
        // levelCount.
        int levelCount = 2;
        if(levelCount == 2){
            gameFiles.RemoveAt(0);
        }
        
        //Find all valid levels
        List<(string,string)> validLevels = new List<(string,string)>();

        //Will bump up levels until it finds enough for the level count
        
        foreach(string gameFile in gameFiles){
            // Each file yields (name, difficulty, tags) for every level block. pickValidModules
            // filters them using the current playerSkill and playerPacing.
            List<(string,string,string)> levelInfoList = DataPacker.unpackAILevelData("ModuleMaterial", gameFile);
            List<string> gameLevels = pickValidModules(levelInfoList);

            foreach(string gameLevel in gameLevels){
                bool add = false;
                // add becomes true when the name is already present from any file, so each level
                // name is collected only once.
                foreach((string,string) levels in validLevels){
                    if(levels.Item2 == gameLevel){
                        add = true;   //Changed this because having the same levels is not desired at all
                    }
                }
                if(!add){
                    validLevels.Add((gameFile, gameLevel));
                }
            }
        }

        // Fallback order: step the rank down one at a time, then step up from the original rank,
        // then take any unplayed level. playerSkill is changed only because pickValidModules reads
        // it, and it is restored after each loop.
        string originalSkill = playerSkill;

        //This code is used to lower the difficulty of the levels chosen if it was unable to find enough levels.
        while(validLevels.Count < levelCount){
            //Lower the players skill level according to these rules
            //Master -> Expert -> Experienced -> Novice -> Beginner
            //Beginner -> Will end the code
            
            if(playerSkill == "master"){
                playerSkill="expert";
            }else if(playerSkill == "expert"){
                playerSkill="experienced";
            }else if(playerSkill == "experienced"){
                playerSkill="novice";
            }else if(playerSkill == "novice"){
                playerSkill="beginner";
            }else if(playerSkill == "beginner"){
                // Beginner cannot go lower, so the downward search ends here.
                break;
            }
            //Load levels again
            foreach(string gameFile in gameFiles){
            // Files are rescanned from scratch at each rank. Levels found at earlier ranks stay in
            // validLevels and are not added twice.
            List<(string,string,string)> levelInfoList = DataPacker.unpackAILevelData("ModuleMaterial", gameFile);
            List<string> gameLevels = pickValidModules(levelInfoList);

            foreach(string gameLevel in gameLevels){
                bool add = false;
                foreach((string,string) levels in validLevels){
                    if(levels.Item2 == gameLevel){
                        add = true;
                    }
                }
                if(!add){
                    validLevels.Add((gameFile, gameLevel));
                }
            }
            }
            // Stops right after the beginner search instead of waiting for the next pass to reach
            // the break above.
            if(validLevels.Count < 2){
                if(playerSkill == "beginner"){
                    Debug.Log("Not enough levels from lower difficulties");
                    break;
                }
            }
        }

        // Restored so the upward search starts from the player's real rank rather than from
        // beginner.
        playerSkill = originalSkill;

        //Basically the same as above but in reverse if it still hasn't found enough levels
        originalSkill = playerSkill;
        // Example: a novice with one candidate has already searched beginner, and now searches
        // experienced, expert and master in turn until two levels are found.
        while(validLevels.Count < levelCount){
            if(playerSkill == "beginner"){
                playerSkill="novice";
            }else if(playerSkill == "novice"){
                playerSkill="experienced";
            }else if(playerSkill == "experienced"){
                playerSkill="expert";
            }else if(playerSkill == "expert"){
                playerSkill="master";
            }else if(playerSkill == "master"){
                Debug.Log("ERROR: Not enough Levels were found in possible games");
                break;
            }
            //Load levels again
            foreach(string gameFile in gameFiles){
            List<(string,string,string)> levelInfoList = DataPacker.unpackAILevelData("ModuleMaterial", gameFile);
            List<string> gameLevels = pickValidModules(levelInfoList);

            foreach(string gameLevel in gameLevels){
                bool add = false;
                foreach((string,string) levels in validLevels){
                    if(levels.Item2 == gameLevel){
                        add = true;
                    }
                }
                if(!add){
                    validLevels.Add((gameFile, gameLevel));
                }
            }
            }
            if(validLevels.Count < 2){
                // Stops right after the master search, mirroring the beginner stop in the downward
                // loop.
                if(playerSkill == "master"){
                    Debug.Log("Not enough levels from higher difficulties");
                    break;
                }
            }
        }

        // Last resort that ignores rank, tags and pacing: take any unplayed level from the first
        // two minigame files.
        if(validLevels.Count < 2){
            Debug.Log("Not enough levels were found, adding random");
            //Change pacing
            if(playerPacing == "increase" || playerPacing == "increase-fast"){
                // Only the in-memory pacing changes here. Nothing is written to the profile.
                playerPacing="stay";
            }else{
                playerPacing="increase";
            }

            //Add unplayed levels from the first two minigame files
            string randomLevelFile1 = minigameFileNames[0];
            List<(string,string,string)> levelInfoList1 = DataPacker.unpackAILevelData("ModuleMaterial", randomLevelFile1);
            for(int i = 0; i < levelInfoList1.Count; i++) {
                
                bool found = false;
                foreach(string j in playerLevels){
                    string[] j2 = j.Split(char.Parse("-"));
                    // A level counts as played when its name equals the first '-' field of any
                    // finished entry.
                    if(j2[0] == levelInfoList1[i].Item1) {
                        found=true;
                    }
                }
                if(!found && !validLevels.Contains((randomLevelFile1, levelInfoList1[i].Item1))) {
                    validLevels.Add((randomLevelFile1, levelInfoList1[i].Item1));
                }
            }
            
            if(validLevels.Count < 2){
                string randomLevelFile2 = minigameFileNames[1];
                List<(string,string,string)> levelInfoList2 = DataPacker.unpackAILevelData("ModuleMaterial", randomLevelFile2);
                for(int i = 0; i < levelInfoList2.Count; i++) {
                    bool found = false;
                    foreach(string j in playerLevels){
                        string[] j2 = j.Split(char.Parse("-"));
                        if(j2[0] == levelInfoList2[i].Item1) {
                            found=true;
                        }
                    }
                    if(!found && !validLevels.Contains((randomLevelFile2, levelInfoList2[i].Item1))) {
                        validLevels.Add((randomLevelFile2, levelInfoList2[i].Item1));
                    }
                }
            }

            // Nothing unplayed is left, so the level slots stay empty as cleared at the top.
            if(validLevels.Count < 1){
                Debug.Log("Congrats, you have finished all the levels");
                return;
            }

            if(validLevels.Count < 2){
                // A single candidate is duplicated so the picking loop has two distinct indices,
                // and both slots receive the same level.
                validLevels.Add(validLevels[0]);
            }
        }
        // Restores the rank after the upward search. Neither fallback search is written to the
        // profile.
        playerSkill = originalSkill;
        //Choose the levels given through
        List<int> levelChoices = new List<int>();
        int levelChoice = 0;
        // Draws random indices until levelCount distinct ones are chosen, retrying a repeat
        // through i--. Example: with three candidates, draws of 1, 1 and 2 give choices [1, 2].
        // Every path that reaches this loop leaves at least two entries in validLevels, so a
        // distinct index is always available.
        for(int i = 0; i < levelCount; i++){
            levelChoice = UnityEngine.Random.Range(0, validLevels.Count);
            if(validLevels.Count > 1 && !levelChoices.Contains(levelChoice)){
                levelChoices.Add(levelChoice);
            }else{
                if(validLevels.Count == 0){
                    Debug.Log("PICKING LEVELS ERROR: NO POSSIBLE LEVELS");
                    break;
                }else if (validLevels.Count < 2){
                    Debug.Log("PICKING LEVELS ERROR: LESS THAN TWO POSSIBLE LEVELS");
                    levelChoices.Add(levelChoice);
                    break;
                }
                else {
                    i--;
                }
            }
        }

        // levelChoices holds exactly levelCount entries here, one per slot.
        for (int i = 0; i < levelCount; i++) {
            int j = levelChoices[i];
            if(i == 0){
                level1 = validLevels[j].Item1 + "," + validLevels[j].Item2;
                //Find levelDifficulty
                string[] tempLevelStringSplit = level1.Split(char.Parse(","));
                // Rescans the chosen level's block in its file to find the difficulty line.
                string[] minigameLines = DataPacker.unpackData("ModuleMaterial", tempLevelStringSplit[0], tempLevelStringSplit[1]).Split(char.Parse("\n"));
                foreach(string line in minigameLines){
                    string[] j2 = line.Trim().Split(char.Parse(":"));
                    if("difficulty" == j2[0].Trim()) {
                        level1Difficulty = j2[1];
                    }
                }
            }
            if(i == 1){
                level2 = validLevels[j].Item1 + "," + validLevels[j].Item2;

                string[] tempLevelStringSplit = level2.Split(char.Parse(","));
                string[] minigameLines = DataPacker.unpackData("ModuleMaterial", tempLevelStringSplit[0], tempLevelStringSplit[1]).Split(char.Parse("\n"));
                foreach(string line in minigameLines){
                    string[] j2 = line.Trim().Split(char.Parse(":"));
                    if("difficulty" == j2[0].Trim()) {
                        level2Difficulty = j2[1];
                    }
                }
                //If there is only 2 levels then the last level will be blank
                if(levelCount == 2){
                    level3 = "";
                }
            }
            if(i == 2){
                level3 = validLevels[j].Item1 + "," + validLevels[j].Item2;

                string[] tempLevelStringSplit = level3.Split(char.Parse(","));
                string[] minigameLines = DataPacker.unpackData("ModuleMaterial", tempLevelStringSplit[0], tempLevelStringSplit[1]).Split(char.Parse("\n"));
                foreach(string line in minigameLines){
                    string[] j2 = line.Trim().Split(char.Parse(":"));
                    if("difficulty" == j2[0].Trim()) {
                        level3Difficulty = j2[1];
                    }
                }
            }
        }
        // Expects level1 and level2 to be set as "file,name", and reads the tags line of each
        // chosen level.
        setLevelToolTipInfo();
    }

    /// <summary>
    /// Returns the names of levels in one file that suit the player: unplayed, not repeated, and
    /// matching on rank, tag scores or both. It reads playerSkill, playerPacing and playerLevels as
    /// they are at call time, so the fallback searches in loadMiniGames steer it by changing
    /// playerSkill.
    /// </summary>
    List<string> pickValidModules(List<(string, string, string)> levelInfoList) {
        List<string> validLevels = new List<string>();
        
        // Rebuilt on every call from playerLevels. It maps each tag to a weighted average score.
        Dictionary<string, float> averagedTagsDict = getAveragedPlayerTagScores();
        

        foreach((string, string, string) i in levelInfoList){
            // A player with no finished levels still has one empty entry, so Length is 1 here.
            // Such players get every level at exactly their rank, bypassing the played and
            // duplicate checks below.
            if(playerLevels.Length < 2 && playerSkill == i.Item2.Trim()) {
                validLevels.Add(i.Item1.Trim());
                continue;
            }

            bool rightDifficulty = false;
            if(playerSkill == i.Item2.Trim()){
                rightDifficulty = true;
            }

            // Tags are split on ',' without trimming, so they must match the keys built from
            // finished entries exactly.
            string[] tags = i.Item3.Trim().Split(char.Parse(","));
            bool[] validLevelsTracker = new bool[tags.Length];
            for (int j = 0; j < tags.Length; j++){
                bool add = true;
                // add stays true for a tag the player has no score for yet.
                if(averagedTagsDict.ContainsKey(tags[j])){
                    add = false;    //Player has played and gotten score for this tag.
                }
                //Condition for full stay, decrease-fast and decrease
                //Only add tag if player got high score, else, unknown tag
                if(playerPacing == "stay" || playerPacing == "decrease" || playerPacing == "decrease-fast") {
                    if(!add && averagedTagsDict[tags[j]] > 0.6){
                        validLevelsTracker[j] = true;
                    }
                }
                //Condition or increase and increase-fast
                //Add unknown tags or tags with a low score
                if(playerPacing == "increase" || playerPacing == "increase-fast") {
                    if(add){
                        validLevelsTracker[j] = true;
                    }else if(averagedTagsDict[tags[j]] <= 0.6){
                        validLevelsTracker[j] = true;
                    }
                }
            }

            float validTags = 0f;
            for(int j = 0; j < validLevelsTracker.Length; j++) {
                if(validLevelsTracker[j]) {
                    validTags+=1f;
                }
            }       
            // Fraction of tags that fit the pacing. Example: with pacing "increase" and tags
            // "loops,lists,io", where loops averaged 0.9 and the other two are unscored, the
            // fraction is 2/3, about 0.67.
            validTags /= validLevelsTracker.Length;

            bool levelFound = false;
            foreach(string j in playerLevels){
                string[] j2 = j.Split(char.Parse("-"));
                // A level counts as played when its name equals the first '-' field of a finished
                // entry.
                if(i.Item1.Trim() == j2[0]) {
                    levelFound=true;
                }
            }

            if(!levelFound && !validLevels.Contains(i.Item1.Trim())) {
                // A fraction over 0.8 is enough on its own, even at another rank. Over 0.3 also
                // needs the player's rank, and with fewer than three entries the rank alone is
                // enough. The 0.67 example above is added only at the player's rank.
                if(validTags > .8) {
                    validLevels.Add(i.Item1.Trim());

                }else if(validTags > .3 & rightDifficulty) {
                    validLevels.Add(i.Item1.Trim());

                }else if(playerLevels.Length < 3 & rightDifficulty) {
                    validLevels.Add(i.Item1.Trim());
                }
            }
        }


        if(validLevels.Count==0) {
            Debug.Log("No Valid Levels Found In: " + playerSkill);
        }else {
            Debug.Log(validLevels.Count + " Valid Levels Found In: " + playerSkill);
        }

        return validLevels;
    }
    
    /// <summary>
    /// Each entry's scores are averaged, then each tag's value is blended as (old + new) / 2 in
    /// entry order, so later entries weigh more than in a plain mean. Example: a tag with entry
    /// averages 0.4, 0.8 and 1.0 goes 0.4, then 0.6, then 0.8, rather than the mean of about 0.73.
    /// </summary>
    Dictionary<string, float> getAveragedPlayerTagScores() {
        Dictionary<string, float> allTagScores = new Dictionary<string, float>();
        if (playerLevels.Length < 1) {
            return allTagScores;
        }

        foreach(string i in playerLevels){
            string[] iSplit = i.Split(char.Parse("-"));
            // Skips a new player's empty entry. Other entries need scores and tags as their second
            // and third '-' fields.
            if (iSplit.Length < 2) {
                continue;
            }
            //Get second element which is scores of players
            string[] playerScores = iSplit[1].Split(char.Parse(","));
            //Get third element which is tags
            string[] playerTags = iSplit[2].Split(char.Parse(","));

            //Get the average of the player score array
            float averageScore = 0;
            foreach (string j in playerScores) {
                // float.Parse with no format argument follows the current culture's decimal
                // separator.
                float w = float.Parse(j);
                averageScore+= w;
            }
            averageScore/=playerScores.Length;

            foreach(string j in playerTags) {
                if(allTagScores.ContainsKey(j)){
                    allTagScores[j] = (allTagScores[j]+averageScore)/2;
                }else {
                    allTagScores[j] = averageScore;
                }
            }
        }

        return allTagScores;
    }

    void setLevelToolTipInfo() {
        //Get file
        string[] levelSplit = level1.Split(char.Parse(","));
        string[] minigameLines = DataPacker.unpackData("ModuleMaterial", levelSplit[0], levelSplit[1]).Split(char.Parse("\n"));
        foreach(string line in minigameLines){
            string[] j2 = line.Trim().Split(char.Parse(":"));
            if("tags" == j2[0].Trim()) {
                level1TooltipInfo = j2[1];
            }
        }
        levelSplit = level2.Split(char.Parse(","));
        minigameLines = DataPacker.unpackData("ModuleMaterial", levelSplit[0], levelSplit[1]).Split(char.Parse("\n"));
        foreach(string line in minigameLines){
            string[] j2 = line.Trim().Split(char.Parse(":"));
            if("tags" == j2[0].Trim()) {
                level2TooltipInfo = j2[1];
            }
        }
        if (level3 == "") {
            return;
        }
        levelSplit = level3.Split(char.Parse(","));
        minigameLines = DataPacker.unpackData("ModuleMaterial", levelSplit[0], levelSplit[1]).Split(char.Parse("\n"));
        foreach(string line in minigameLines){
            string[] j2 = line.Trim().Split(char.Parse(":"));
            if("tags" == j2[0].Trim()) {
                level3TooltipInfo = j2[1];
            }
        }
    }

    /// <summary>
    /// Promotes or demotes playerSkill by one rank based on the scores of all finished levels, and
    /// writes any new rank to the profile.
    /// </summary>
    void decidePlayerLevel() {
        if(playerLevels.Length < 1){
            return;
        }

        // changeInterval is a net score over all finished levels, while levelsPlayedAtInterval
        // counts only levels at the player's own rank.
        int changeInterval = 0;
        int levelsPlayedAtInterval = 0;
        foreach(string playerLevel in playerLevels){
            string[] playerLevelSplit = playerLevel.Split(char.Parse("-"));
            if(playerLevelSplit.Length < 2) {
                continue;
            }
            string password = playerLevelSplit[0];
            string[] levelPlayerGrade = playerLevelSplit[1].Split(char.Parse(","));
            string[] tags = playerLevelSplit[2].Split(char.Parse(","));

            //This method is used to get the difficultly of the level the player played
            string playerPassword = "";
            // The password prefix selects the file that holds the level's block. Any other prefix
            // leaves the text empty, and the entry is skipped below.
            if(password.Length >= 3 && password.Substring(0, 3) == "DAD"){
                playerPassword = DataPacker.unpackData("ModuleMaterial", "DragAndDrop.txt", password);
                
            }else if (password.Length >= 5 && password.Substring(0, 5) == "MATCH"){
                playerPassword = DataPacker.unpackData("ModuleMaterial", "Matching.txt", password);
            }

            string[] playerPasswordLines = playerPassword.Split(char.Parse("\n"));
            // The block's first line is the name line, so the difficulty must be on the second
            // line.
            if(playerPasswordLines.Length > 1) {
                string[] playerPasswordLevelDifficulty = playerPasswordLines[1].Split(char.Parse(":"));
                if(playerPasswordLevelDifficulty[0].Trim() == "difficulty") {
                    //Getting the average of the player score
                    float averageScore = 0f;
                    foreach(string k in levelPlayerGrade) {
                        float m = float.Parse(k);
                        averageScore+= m;
                    }
                    averageScore/=levelPlayerGrade.Length;
                    //Case where the difficulty is what the player skill is
                    if(playerSkill == playerPasswordLevelDifficulty[1].Trim()) {
                        levelsPlayedAtInterval+=1;
                        if(averageScore >= 0.7) {
                            changeInterval+=1;
                        }else if (averageScore < 0.5){
                            changeInterval-=1;
                        }
                    //Case where the difficulty is harder than the current players difficulty
                    }else if(levelUpDict[playerSkill].Contains(playerPasswordLevelDifficulty[1].Trim())) {
                        if(averageScore >= 0.6) {
                            changeInterval+=1;
                        }else if (averageScore < 0.4){
                            changeInterval-=1;
                        }
                    //Case where the difficulty is easier than what the player is currently playing at
                    }else if(levelDownDict[playerSkill].Contains(playerPasswordLevelDifficulty[1].Trim())) {
                        if(averageScore >= 0.8) {
                            changeInterval+=1;
                        }else if (averageScore < 0.6){
                            changeInterval-=1;
                        }
                    }
                //This should never happen
                }else {
                    Debug.Log("Something went wrong with loading level info in decide player level");
                }
            }
        }

        // Promotion needs five levels at the current rank and a net of +5, and demotion needs
        // three and a net of -3. Master and beginner are excluded because their next rank is the
        // "" placeholder. Example: a novice with five novice levels each averaging 0.75 has 5 and
        // 5, and becomes experienced.
        if(levelsPlayedAtInterval >= 5 && changeInterval >= 5 && playerSkill != "master") {
            playerSkill = levelUpDict[playerSkill][0];
            DataPacker.changePlayerLevel(playerSkill);
            return;
        }
        if(levelsPlayedAtInterval >= 3 && changeInterval <= -3 && playerSkill != "beginner") {
            playerSkill = levelDownDict[playerSkill][0];
            DataPacker.changePlayerLevel(playerSkill);
        }
    }

    void decidePlayerPacing() {
        //Decide on a default pacing
        //If player doesn't have many levels played, use default pacing
        foreach(string i in defaultPacing){
            string[] j = i.Split(char.Parse("="));
            int numLevelsPlayed = int.Parse(j[0]);
            string pacingDecision = j[1].Trim();
            if(playerSessionFinishedLevels == numLevelsPlayed) {
                playerPacing = pacingDecision;
                DataPacker.changePlayerPacing(pacingDecision);
            }
        }

        //If player has played more levels in one session and there is consecutive levels of high scores or low scores, decide pacing
        if(playerSessionFinishedLevels > 3){
            const int memory = 4;
            int sum = 0;
            for(int i = 0; i < memory; i++) {
                // Counts back from the end of playerLevels, so at least four entries must exist.
                // The second '-' field of each entry holds its scores.
                string[] lastLevelPlayed = playerLevels[playerLevels.Length-1-i].Split(char.Parse("-"))[1].Split(char.Parse(","));
                float lastLevelAverageScore = 0;
                foreach(string j in lastLevelPlayed) {
                    float w = float.Parse(j);
                    lastLevelAverageScore+= w;
                }
                lastLevelAverageScore /= lastLevelPlayed.Length;
                if (lastLevelAverageScore > 0.8) {
                    sum+=1;
                }else if (lastLevelAverageScore < 0.5) {
                    sum-=1;
                }
            }
            // A sum above 3 means all four entries averaged over 0.8, and below -3 means all four
            // were under 0.5. Mixed results keep the pacing, and a pacing already at the fast form
            // of the same direction is left as it is.
            if(sum > (memory - 1)) {
                if(playerPacing != "increase-fast") {
                    playerPacing = "increase";
                    DataPacker.changePlayerPacing(playerPacing);
                }
            }else if(sum < -(memory - 1)){
                if(playerPacing != "decrease-fast") {
                    playerPacing = "decrease";
                    DataPacker.changePlayerPacing(playerPacing);
                }
            }
        }
    }
}
