using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Runs one puzzle per scene load: the level picked in LevelTransfer is parsed in Awake and built
/// as a drag-and-drop or a matching puzzle, chosen by the serialized puzzleType string.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives the scene load; a level without a URL line keeps whatever an earlier
    /// level set.
    /// </summary>
    public static string helpURL = "";
    private int avgCompletionTime = 60;
    private float optimal = 0.5f; //depends on optimal path ration for the level
    private float typingPerformance = 0.5f; //change with WPM
    private float levelFinishedCountdown = 3f;
    private string levelName = "";
    private string levelTags = "";

    [SerializeField]
    private List<PuzzleSlot> slotPrefabs;

    [SerializeField]
    private Transform slotParent;

    [SerializeField]
    private Transform pieceParent;

    [SerializeField]
    private string puzzleType;

    [SerializeField]
    private GameObject QuestionText, SlotText, Answer1, Answer2, Answer3, Answer4, Answer5;

    [SerializeField]
    private PuzzleSlot slot;

    [SerializeField]
    private GameObject correct;

    [SerializeField]
    private GameObject wrongHelpObj;

    //helper dictionary
    private Dictionary<int, string> wrongHelp = new Dictionary<int, string>();

    private int maxNumOfWrong;

    private bool useOptimal;

    private bool useTyping;

    private float finishedTime;
    private float startTime;
    private bool countdown;

    private int correctAnswer;
    private int numOfWrong;
    private bool isOptimal;
    private int wpm;
    private int backspacePressedCount;

    // ATTRIBUTES NEEDED FOR Matching Game!!!
    private int correctSlotNum;
    private int matchNumOfSlots;
    public Material lineMaterial;


    /// <summary>
    /// Building in Awake moves the Textblock pieces before any Start runs, so each Textblock
    /// records its answer-anchor position as the spot to return to. The timer starts only after
    /// parsing and building.
    /// </summary>
    void Awake(){

        //if not from level building, will display whatever level it is currently set to.
        string readLevel = getPuzzle();
        string puzzleInfo = readPuzzle(readLevel);

        createPuzzle(puzzleInfo);

        //Start Timer
        startTime = Time.time;
    }

    void Update(){
        if (countdown){
            // Once solved, waits levelFinishedCountdown seconds (3 by default) before leaving; the
            // scene load ends the countdown.
            if ((Time.time - finishedTime) >= levelFinishedCountdown){
                //Open LessonSelectScene
                SceneManager.LoadScene("LessonSelect");
            }
        }
    }

    //Format of Level: "LevelName,Module". Will return Puzzle String containing all info
    private string getPuzzle(){
        return LevelTransfer.pickedLevel;
    }

    //This will take the identifier and gather the correct level text. Returns string
    private string readPuzzle(string levelName){
        //split the identifier and unpack the matching module material
        string[] levelInfo = levelName.Split(char.Parse(","));
        return DataPacker.unpackData("ModuleMaterial", levelInfo[0], levelInfo[1]);
    }

    private void createPuzzle(string puzzleInfo){
        // Exact, case-sensitive match; any other puzzleType builds nothing.
        if (puzzleType == "DragAndDrop"){
            createDragAndDrop(puzzleInfo);
        }  else if (puzzleType == "Matching"){
            createMatching(puzzleInfo);
        }
        return;
    }

    private void createDragAndDrop(string puzzleInfo){
        //Parse into info types
        string question = "";
        int numOfSlots = 0;
        int numOfPieces = 0;
        List<string> pieceAnswers = new List<string>(){};
        string slotAnswers = "";

        //Parsing into Variables
        
        string []lines = puzzleInfo.Split(char.Parse("\n"));

        //remove info before colon
        for (int index = 0; index < lines.Length; ++index){
            string []split = lines[index].Split(char.Parse(":"));
            if (split.Length == 2){
                lines[index] = split[1];
            } else if (split.Length > 2){
                string curString = "";
                for (int splitIndex = 1; splitIndex < split.Length; ++ splitIndex){
                    if (splitIndex==1){
                        curString+=split[splitIndex];
                    } else {
                        curString = curString + ":" + split[splitIndex];
                    }
                }
                lines[index]= curString;
            } else {
                lines[index]="";
            }
        }

        //Get Puzzle stuff
        levelName = lines[0]; //name
        
        levelTags = lines[2]; //tags
        
        question = lines[3]; //questionText

        numOfSlots = int.Parse(lines[4]); //slotNum
        numOfPieces = int.Parse(lines[5]); //pieceNum

        // Extra pieces set how many wrong drops are allowed when scoring: 5 pieces and 1 slot give
        // 4. Equal counts give 0.
        maxNumOfWrong = numOfPieces - numOfSlots;

        int endCount = 0;
        for (int i = 0; i < numOfPieces; ++i){
            pieceAnswers.Add(lines[i+6]); //text
            // Ends as the index of the last piece line, 5 + numOfPieces.
            endCount = i+6;
        }

        // 1-based piece number, compared with the digit ending a Textblock's name.
        correctAnswer = int.Parse(lines[endCount+1]); //correct

        slotAnswers = lines[endCount+2]; //slot Text
        //Replace new "\n" with linebreak
        slotAnswers = slotAnswers.Replace("\\n", "\n");

        //Replace empty space with underscore to create underscore answer
        for (int i = 0; i < numOfSlots; i++){
            //go through all string and find empty spots (not \n)
            string curAnswer = pieceAnswers[correctAnswer-1];
            for (int j=0; j<slotAnswers.Length; ++j){
                if (slotAnswers[j]==char.Parse("_")){
                    for (int k=0; k<curAnswer.Length-1;++k){
                        slotAnswers = slotAnswers.Insert(j,"_");
                    }
                    //insert "_"*(answerlength-1) spaces within each "_". 
                    break;
                }
            }

        }

        avgCompletionTime = int.Parse(lines[endCount+3]); //avgTime


        //good to go if no more info present, otherwise reset and continue parsing
        string []metatagsFind = puzzleInfo.Split(char.Parse("\n"));        
        // Only scans further when at least one line follows avgTime. Every line is then checked,
        // with keys compared exactly and untrimmed.
        if (metatagsFind.Length >= endCount+5){
            //continue parsing metatags
            string[] metatgsLines = puzzleInfo.Split(char.Parse("\n"));
            foreach (string line in metatgsLines){
                string[] lineTest = line.Split(char.Parse(":"));
                if (lineTest[0]=="wrongHelp"){
                    // Format "(2-Try again),(4-Not quite)": parentheses are stripped, commas
                    // separate hints, and the text between the first and any second "-" is stored.
                    // Hint text can't hold ",", "-", "(" or ")", text after a second colon is
                    // dropped, and a repeated piece number throws on Add.
                    string[] hints = lineTest[1].Split(char.Parse(","));
                    foreach (string hint in hints){
                        string[] specifics = hint.Replace("(", "").Replace(")", "").Split(char.Parse("-"));
                        wrongHelp.Add(int.Parse(specifics[0]), specifics[1]);
                    }

                } else if (lineTest[0]=="URL"){
                    string urlFull = "";
                    // Rejoin the pieces split at every colon, restoring the colons inside the
                    // address.
                    for (int i = 1; i < lineTest.Length; ++i){
                        if (i == lineTest.Length-1){
                            urlFull += lineTest[i];
                        } else {
                            urlFull = urlFull + lineTest[i] + ":";
                        }
                    }

                    helpURL = urlFull;
                }
            }
        }




        //Insert text into Canvases
        TextMeshPro question_Text = QuestionText.GetComponent<TextMeshPro>();
        question_Text.text = question;
        TextMeshPro slot_Text = SlotText.GetComponent<TextMeshPro>();
        slot_Text.text = slotAnswers;

        //Move puzzle pieces and insert text into canvas
        Transform a1 = Answer1.GetComponent<Transform>();
        Transform a2 = Answer2.GetComponent<Transform>();
        Transform a3 = Answer3.GetComponent<Transform>();
        Transform a4 = Answer4.GetComponent<Transform>();
        Transform a5 = Answer5.GetComponent<Transform>();
        //Move all slots into correct position
        for (int i = 0; i < numOfPieces; ++i) {
            //Get blocks to move
            string name = "Textblock";
            GameObject temp = GameObject.Find(name+(i+1).ToString());
            Transform pos = temp.GetComponent<Transform>();

            //translate block
            if (i ==0) pos.position = new Vector3(a1.position.x, a1.position.y, -1);
            if (i ==1) pos.position = new Vector3(a2.position.x, a2.position.y, -1);
            if (i ==2) pos.position = new Vector3(a3.position.x, a3.position.y, -1);
            if (i ==3) pos.position = new Vector3(a4.position.x, a4.position.y, -1);
            if (i ==4) pos.position = new Vector3(a5.position.x, a5.position.y, -1);

            TextMeshPro answer_Text = temp.transform.Find("Text").GetComponent<TextMeshPro>();
            if (i < numOfPieces){
                answer_Text.text = pieceAnswers[i];
            }
            
            
        }

        return;
    }

    /// <summary>
    /// num is the dropped piece's number. The hint is hidden on every drop and shown again only for
    /// a wrong piece that has one.
    /// </summary>
    public void dragAndDropPlaced(int num, Textblock tb){
        
        wrongHelpObj.SetActive(false);

        if (num == correctAnswer){
            //show correct blocks
            slot.placed();
            // The correct piece is hidden; its text is written into the blank instead.
            tb.gameObject.SetActive(false);

            //change Text slots to be filled
            TextMeshPro slot_Text = SlotText.GetComponent<TextMeshPro>();
            string newText = slot_Text.text;
            //move through to cover where underscore was
            for (int i = 0; i < newText.Length; ++i){
                if (newText[i] == char.Parse("_")){
                    //choose the word from the TextMeshPro of the TextBlock
                    string tempShortestAnswerString = tb.transform.Find("Text").GetComponent<TextMeshPro>().text;

                    //remove underscoring 
                    newText = newText.Remove(i,tempShortestAnswerString.Length);
                    newText = newText.Insert(i, tempShortestAnswerString);
                    break;
                }
            }

            //replace text into textfield
            slot_Text.text = newText;

            //Show correct
            correct.SetActive(true);
            countdown=true;
            finishedTime = Time.time;
            // Solving starts the return countdown and records the score.
            updatePlayerStats();
            
        } 
        
        else {
            //show what is being dragged back
            numOfWrong++;
            // A wrong piece goes back to its start and counts against wrongFactor.
            tb.resetBlock();
            if (wrongHelp.ContainsKey(num)){
                wrongHelpObj.GetComponent<TextMeshPro>().text = "HINT: " + wrongHelp[num];
                wrongHelpObj.SetActive(true);
            }
        }

    }


    //### NEW STUFF FOR Matching !!!!!

    //Parses out puzzle Info and creates Buttons.
    private void createMatching(string puzzleInfo){

        //parse information
        string[] lines = puzzleInfo.Split(char.Parse("\n"));
        List<string> buttons = new List<string>(){};
        Dictionary<int,int> correctSlots = new Dictionary<int,int>(){};
        for (int i=0; i<lines.Length; ++i){
            //For each line, parse and store what is needed.
            string[] tempParse = lines[i].Split(char.Parse(":"));
            // Such a line is only logged; it matches no key unless the whole line equals one.
            if (tempParse.Length < 2){
                Debug.Log("ERROR in Line Length reading Matching Game Info");
            }
            //deals with : in url loading
            if (tempParse.Length > 2 && tempParse[0]=="URL"){
                string urlFull = "";
                for (int j = 1; j < tempParse.Length; ++j){
                    if (j == 1){
                        urlFull += tempParse[j];
                    } else {
                        urlFull = urlFull + ":" + tempParse[j];
                    }
                }
                tempParse[1]=urlFull;
            }

            if (tempParse[0].Trim()=="name"){
                //store name
                levelName = tempParse[1].Trim();
            }  else if (tempParse[0].Trim()=="tags") {
                //store tags
                levelTags = tempParse[1].Trim();
            } else if(tempParse[0].Trim()=="questionText"){
                //Update Display
                QuestionText.GetComponent<TextMeshProUGUI>().text = tempParse[1].Trim();
            } else if(tempParse[0].Trim()=="slotNum"){
                //store number of slots = number of buttons
                int tempNum = int.Parse(tempParse[1].Trim());
                //Calculates a max number of wrongs.
                maxNumOfWrong = 0;
                // Sum of 1..slotNum-1: slotNum 4 gives 3+2+1 = 6, slotNum 1 gives 0.
                for (int k = tempNum-1; k >0; k--){
                    maxNumOfWrong += k;
                }

                //Get greater info: store all button info based on slotsNum.
                for (int j = 0; j < (tempNum*2); j++){
                    // Button text is taken after the first colon, untrimmed; anything after a
                    // second colon is dropped.
                    buttons.Add(lines[j+5].Split(char.Parse(":"))[1]);
                }

            } else if(tempParse[0].Trim()=="correct"){
                //store correct values into dictionary table
                string[] tempSplitOne = tempParse[1].Trim().Split(char.Parse(","));
                foreach (string ele in tempSplitOne){
                    string[] tempSplitTwo = ele.Split(char.Parse("-"));
                    //add both dirs
                    correctSlots.Add(int.Parse(tempSplitTwo[0]), int.Parse(tempSplitTwo[1]));
                    correctSlots.Add(int.Parse(tempSplitTwo[1]), int.Parse(tempSplitTwo[0]));
                }
            } else if (tempParse[0].Trim()=="avgTime"){
                //Set average time
                avgCompletionTime = int.Parse(tempParse[1]);
            } else if (tempParse[0].Trim()=="URL"){
                //Set URL
                helpURL = tempParse[1];
            }
        }
        // checkDoneMatching compares its count of correct matches with this.
        matchNumOfSlots = buttons.Count;




        //Update display and Buttons
        GameObject[] buttonArray = GameObject.FindGameObjectsWithTag("MatchingButtons");

        //Destroy all Buttons that are extras
        for (int i = 0; i < buttonArray.Length; i++){

            // Buttons numbered beyond the list are removed. Destroy takes effect after the current
            // frame, so buttonArray still holds them and the next loop skips them by the same
            // test.
            if (buttonArray[i].GetComponent<DragableButton>().buttonNum >= buttons.Count){
                Destroy(buttonArray[i]);
            }
        }

        //update text fields correctly
        foreach (GameObject tempButtonObj in buttonArray){
            DragableButton buttonInfo = tempButtonObj.GetComponent<DragableButton>();
            //Update buttonInfo matching numbers
            if (buttonInfo.buttonNum < buttons.Count){
                // Throws KeyNotFoundException if a button number is absent from the correct line.
                buttonInfo.correctMatchButtonNum = correctSlots[buttonInfo.buttonNum];

                //Update buttonText
                GameObject buttonText = tempButtonObj.transform.GetChild(0).gameObject;
                buttonText.GetComponent<TextMeshProUGUI>().text = buttons[buttonInfo.buttonNum];
            } 

        }

        //update slot Numbers

        GameObject[] slotArray = GameObject.FindGameObjectsWithTag("MatchingSlot");

        //destroy slots that have no buttons (depending on the Layout of table)
        for (int i = 0; i < slotArray.Length; i++){
            MatchingSlot slotInfo = slotArray[i].GetComponent<MatchingSlot>();
            //checks to see if there are exactly the numbers specified in the matrix below, and destroys unecessary cells
                /* |4|8|
                   |5|9|
                   |6|10|
                   |7|11|*/
            if (buttons.Count < 8){
                if (buttons.Count == 6 && ((slotInfo.slotNum == 3) || (slotInfo.slotNum == 7))){
                    Destroy(slotArray[i]);
                }

                if (buttons.Count == 4 && ((slotInfo.slotNum == 3) || (slotInfo.slotNum == 7))){
                    Destroy(slotArray[i]);
                }

                if (buttons.Count == 4 && ((slotInfo.slotNum == 2) || (slotInfo.slotNum == 6))){
                    Destroy(slotArray[i]);
                }
            }
        }


        //Look at side position and randomly pair each left slot with a right slot
        List<int> leftPoints = new List<int>() {0, 1, 2, 3}; //goes through each side (switched param between "left" and "right"
        List<int> rightPoints = new List<int>() {4, 5, 6, 7};
        List<(int, int)> correctMatches = new List<(int, int)>(); //holds randomly chosen matches as slot pairs

        // Shrink both columns from the bottom by half the shortfall, rounded down: 6 buttons leave
        // {0,1,2} and {4,5,6}; 4 leave {0,1} and {4,5}.
        if (buttons.Count < (leftPoints.Count + rightPoints.Count)){ //two lists; an extra on each side. 
            int extras = (leftPoints.Count + rightPoints.Count - buttons.Count)/2;
            for (int i = 0; i < extras; i++){
                leftPoints.RemoveAt(leftPoints.Count-1);
                rightPoints.RemoveAt(rightPoints.Count-1);
            }
        }



        //Choose correct Matches 
        foreach (GameObject slotObj in slotArray){
            MatchingSlot slotInfo = slotObj.GetComponent<MatchingSlot>();
            int thisSlot = slotInfo.slotNum; //fixed slot
            // -1 marks a slot with no assigned number; it gets no match.
            if (thisSlot == -1){
                Debug.Log("Slot still -1");
            } else {

                var rand = new System.Random();
                
                if (leftPoints.Contains(thisSlot)){
                    int randIndex = rand.Next(rightPoints.Count);
                    int matchLoc = rightPoints[randIndex];

                    correctMatches.Add((thisSlot, matchLoc));//make new tuple pair

                    slotInfo.matchNum = matchLoc;
                    leftPoints.Remove(thisSlot);
                    rightPoints.RemoveAt(randIndex);

                } else if (rightPoints.Contains(thisSlot)){
                    int randIndex = rand.Next(leftPoints.Count);
                    int matchLoc = leftPoints[randIndex];

                    correctMatches.Add((thisSlot, matchLoc)); //make new tuple pair

                    slotInfo.matchNum = matchLoc;
                    rightPoints.Remove(thisSlot);
                    leftPoints.RemoveAt(randIndex);

                } else {
                    //already paired: take the match from the stored pairs
                    foreach ((int, int) tempSet in correctMatches){
                        if (tempSet.Item1 == thisSlot){
                            slotInfo.matchNum = tempSet.Item2;
                        } else if (tempSet.Item2 == thisSlot){
                            slotInfo.matchNum = tempSet.Item1;
                        }
                    }
                }
            }

            

        }

        //draw lines connecting matched slots (between slots)
        foreach (GameObject tempSlot in slotArray){
            MatchingSlot tempSlotInfo = tempSlot.GetComponent<MatchingSlot>();
            int tempMatchNum = tempSlotInfo.matchNum;
            int slotNum = tempSlotInfo.slotNum;

            foreach (GameObject otherSlot in slotArray){

                MatchingSlot otherSlotInfo = otherSlot.GetComponent<MatchingSlot>();
                int otherMatchNum = otherSlotInfo.matchNum;
                int otherSlotNum = otherSlotInfo.slotNum;

                if (tempMatchNum == otherSlotNum){
                    //Draw Line

                    Vector2 quizPoint;
                    Vector2 ansPoint;

                    // Slots below 4 are the left column, so the line always runs from a left
                    // slot's rightPoint to a right slot's leftPoint, at z -4.
                    if (slotNum < 4 ){
                        quizPoint = tempSlotInfo.rightPoint;
                        ansPoint = otherSlotInfo.leftPoint;
                    } else {
                        quizPoint = otherSlotInfo.rightPoint;
                        ansPoint = tempSlotInfo.leftPoint;
                    }

                    // Created unparented in the scene, so the lines last until the scene is
                    // unloaded.
                    GameObject lineObj = new GameObject("Line");
                    LineRenderer line = lineObj.AddComponent<LineRenderer>();
                    line.startColor = Color.black;
                    line.endColor = Color.black;
                    line.startWidth = 0.1f;
                    line.endWidth = 0.1f;
                    line.positionCount=2;
                    line.useWorldSpace = true;
                    line.material = lineMaterial;

                    line.SetPosition(0, new Vector3(ansPoint.x, ansPoint.y, -4));
                    line.SetPosition(1, new Vector3(quizPoint.x, quizPoint.y, -4));

                }

            }
        }
    }

    /// <summary>
    /// Counts, for every slot and its matched slot, the button in the slot when its correct partner
    /// is the button now in the matched slot; solved when the count equals the number of buttons.
    /// </summary>
    public void checkDoneMatching(){
        int matchedCorrectly = 0;
        GameObject[] buttonArray = GameObject.FindGameObjectsWithTag("MatchingButtons");
        GameObject[] slotArray = GameObject.FindGameObjectsWithTag("MatchingSlot");
        foreach (GameObject questionSlot in slotArray){
            //get quiz Question Info
            MatchingSlot questionSlotInfo = questionSlot.GetComponent<MatchingSlot>();
            //get question "slot" num and "slotted" num
            foreach (GameObject answerSlot in slotArray){
                //get quiz Answer Info
                MatchingSlot answerSlotInfo = answerSlot.GetComponent<MatchingSlot>();

                if (questionSlotInfo.matchNum == answerSlotInfo.slotNum){
                    //info connected correctly.
                    //we know the cslot that holds the correct button in the Question Slot.
                    //we dont know which button it was that led so here
                    int correctSlottedNum = questionSlotInfo.currentButtonSlotted;
                    int otherSlotted = answerSlotInfo.currentButtonSlotted;
                    foreach (GameObject buttonObj in buttonArray){
                        //check each button to see if we find the correctly matched buttons
                        //do so by taking the button in the Question Slot and matching its correct number to the Answer Slotted Num
                        DragableButton buttonInfo = buttonObj.GetComponent<DragableButton>();
                        if (buttonInfo.buttonNum == correctSlottedNum && buttonInfo.correctMatchButtonNum == otherSlotted){
                            //This buttonInfo Num holds the true values of correct id
                            matchedCorrectly++;
                        }
                    }
                }
            }
        }
        //check for teh correct matches given the size of the input list.
        if (matchedCorrectly == matchNumOfSlots){ 
            //Show correct, and change level status.
            correct.SetActive(true);
            countdown = true;
            finishedTime = Time.time;
            updatePlayerStats();
        }
    }

    public void increaseNumWrong(){
        // Adds to the mistakes counted in updatePlayerStats.
        numOfWrong++;
    }


    /// <summary>
    /// Scores from 0 to 1. Time: avgCompletionTime 60 gives a 120 s window; finishing in 30 s gives
    /// (120-30)/120 = 0.75, and 120 s or more gives 0. Mistakes: 4 allowed and 1 made gives (4-1)/4
    /// = 0.75; with 0 allowed the factor stays 0 and no division happens.
    /// </summary>
    public void updatePlayerStats(){
        
        //For Optimal Path Performance
        float avgTime = 2 * avgCompletionTime;
        float curTime = finishedTime - startTime;
        float completionFactor = 0.0f;
        if (curTime < avgTime){
            completionFactor = (avgTime - curTime)/avgTime;
        }

        //for number of Wrong Tries
        float wrongFactor = 0;
        if (numOfWrong < maxNumOfWrong ){
            wrongFactor = (float)(maxNumOfWrong - numOfWrong)/maxNumOfWrong;
        }
        
        
        float optimalFactor = 0;
        // The optimal and typing factors are written only when their flags are set.
        if (useOptimal){
            if (isOptimal){
                optimalFactor = 1.0f;
            } else{
                optimalFactor = 0.5f;
            }
        }

        float typingFactor = 1;
        if (useTyping){
            typingFactor = 1.0f;
            int avgWpm = 40;
            int maxWpm = avgWpm * 2;
            if (wpm < maxWpm){
                typingFactor = wpm/maxWpm;
            }
        }
        // Sent as "name-time,wrong[,optimal][,typing]-tags", each factor with two decimals, e.g.
        // "Level-0.75,0.75-tags".
        string toSendOver = levelName + "-"; 
        toSendOver += (completionFactor).ToString("0.00");
        toSendOver += "," + (wrongFactor).ToString("0.00");
        if (useOptimal){
            toSendOver += "," + (optimalFactor).ToString("0.00");
        }
        if (useTyping){
            toSendOver += "," + (typingFactor).ToString("0.00");
        }
        toSendOver += "-" + levelTags;

        DataPacker.packPlayerFinishLevel(toSendOver);
        Debug.Log("Changed Player Stats");
    }
}
