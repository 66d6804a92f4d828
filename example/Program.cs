// The console start: it does the host's part that Unity's scenes and player do, on the stand-in of
// the engine in stubs/. It lays out each scene the scripts load, and turns typed commands into the
// player's clicks, drags and keys.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game's scripts from a console session. Main registers a layout builder for each scene
/// name, boots the first scene, then passes each input line to Run until input ends or a command
/// reports the end of the session. Run splits a line into a verb, an object name and an optional
/// third word. Act turns the verb into the mouse and pointer messages, button clicks, typed
/// characters or dropdown picks that Engine delivers. After each command, Settle runs frames so
/// that scripts update and any requested scene loads and starts. The field hovered is the only
/// state kept between commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// Look skips objects whose |x| exceeds 20 or |y| exceeds 12, so the drag-and-drop text blocks
    /// laid out at y = -40 are not listed while they stay there.
    /// </summary>
    const float BoardWidth = 20, BoardHeight = 12;
    /// <summary>
    /// The object the last hover entered, so that the next hover can send it OnMouseExit; null at
    /// boot, which SendMouseMessage ignores.
    /// </summary>
    static GameObject hovered;

    public static void Main(string[] args)
    {
        // Frame looks each loaded scene name up in the registered layouts and prints a "not
        // registered" line otherwise, so this must run before the first frame.
        Register();
        // With no argument the session opens on MainMenu; a first argument names another
        // registered scene.
        Boot(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        // Ends on end of input (ReadLine gives null) or when Run returns false, after quit or
        // after a script quits the application.
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }

    /// <summary>Starts afresh on the scene, as a new run of the program does.</summary>
    public static void Boot(string scene)
    {
        // Clears the objects, clock, time scale and mouse so that a boot inherits nothing from an
        // earlier session; hovered is cleared too, since it could point into the old scene.
        Engine.Reset();
        hovered = null;
        SceneManager.LoadScene(scene);
        // The requested scene only loads at the end of a frame, so without this nothing would
        // exist until the first command.
        Settle();
    }

    /// <summary>Runs one command; false once the session ends.</summary>
    public static bool Run(string line)
    {
        // At most three parts, so the third word keeps its inner spaces: "type PhoneField 555
        // 1234" gives w[2] = "555 1234"; a blank line gives no parts.
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // GameObject.Find only sees active objects, so a button inside an inactive menu reads as
        // missing.
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        switch (w.Length == 0 ? "" : w[0])
        {
            case "": return true;
            case "quit": return false;
            case "look": Look(); return true;
            // Invariant culture lets "0.5" parse in any locale. Settle runs about seconds / 0.02
            // times, e.g. about 50 for "wait 1", and each call can run more than one frame if a
            // scene loads.
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (float t = 0; t < seconds; t += Engine.frameTime) Settle();
                return !Engine.quit;
            // A command with the wrong word count, or pick with a non-integer index, fails its
            // guard and falls to default as an unknown command.
            case "click" when w.Length == 2:
            case "hover" when w.Length == 2:
            case "type" when w.Length == 3:
            case "pick" when w.Length == 3 && int.TryParse(w[2], out _):
            case "drag" when w.Length == 3:
                // Even when an object is missing, a frame still runs below.
                if (target == null) Console.WriteLine("No object named " + w[1]);
                else if (w[0] == "drag" && GameObject.Find(w[2]) == null) Console.WriteLine("No object named " + w[2]);
                else Act(w, target);
                // One frame after every action lets Update react and lets any scene load or quit
                // that a handler requested take effect.
                Settle();
                return !Engine.quit;
            default:
                Console.WriteLine("Unknown command: " + line);
                return true;
        }
    }

    /// <summary>
    /// A type or pick on an object that lacks the matching component falls to the last branch.
    /// </summary>
    static void Act(string[] w, GameObject target)
    {
        if (w[0] == "click")
        {
            // Down, a frame with the button held, up, then click, which Engine.Click sends only to
            // an interactable Button.
            Press(target, target.transform.position);
            Settle();
            Release(target);
            Engine.Click(target);
        }
        else if (w[0] == "drag")
        {
            // Moves the mouse in ten equal steps with a frame each: Textblock1 at (-12, -40)
            // dragged to Slot at (0, 1) steps by (1.2, 4.1), first to (-10.8, -35.9). The release
            // goes to the dragged object, not to the one under the mouse.
            Vector3 from = target.transform.position, to = GameObject.Find(w[2]).transform.position;
            Press(target, from);
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = from + (to - from) * (i / 10f);
                Settle();
            }
            Release(target);
        }
        else if (w[0] == "hover")
        {
            // The mouse moves first, then the old object gets OnMouseExit before the new one gets
            // OnMouseEnter.
            Input.mousePosition = target.transform.position;
            Engine.SendMouseMessage(hovered, "OnMouseExit");
            hovered = target;
            Engine.SendMouseMessage(target, "OnMouseEnter");
        }
        else if (w[0] == "type" && target.GetComponent<TMP_InputField>() is TMP_InputField field)
        {
            // Each character goes through the field's own typing, so a validator set on it can
            // refuse or rewrite it.
            foreach (char ch in w[2]) field.Type(ch);
        }
        else if (w[0] == "pick" && target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            // This cannot fail, because the case guard already parsed w[2]; no range is checked,
            // so negative indices pass.
            dropdown.value = int.Parse(w[2]);
        }
        else Console.WriteLine(w[1] + " can't be used that way");
    }

    /// <summary>
    /// The mouse is placed before any message so that handlers reading Input.mousePosition see the
    /// press point.
    /// </summary>
    static void Press(GameObject g, Vector3 at)
    {
        Input.mousePosition = at;
        Engine.PointerDown(g);
        Engine.SendMouseMessage(g, "OnMouseDown");
    }

    /// <summary>
    /// The mouse is left where the press or the last drag step put it.
    /// </summary>
    static void Release(GameObject g)
    {
        Engine.PointerUp(g);
        Engine.SendMouseMessage(g, "OnMouseUp");
    }

    /// <summary>One frame, and one more after a scene load so that its scripts start.</summary>
    static void Settle()
    {
        // Frame returns true only when a scene loaded, so chained loads keep this looping until a
        // frame passes without one.
        while (Engine.Frame()) { }
    }

    /// <summary>The scene's name, then each active object on the board that a player would see.</summary>
    static void Look()
    {
        Console.WriteLine("Scene: " + Engine.sceneName);
        // Objects under an inactive parent are skipped along with inactive ones.
        foreach (GameObject g in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            Vector3 p = g.transform.position;
            string seen = Seen(g);
            // Seen gives null for objects with nothing to show, which are skipped.
            if (seen == null || Math.Abs(p.x) > BoardWidth || Math.Abs(p.y) > BoardHeight) continue;
            // A child is shown as "Popup/ContinueButton"; only one level of parent is named.
            string name = g.transform.parent == null ? g.name : g.transform.parent.name + "/" + g.name;
            // A line's endpoints take the place of its position.
            Console.WriteLine(name + (g.GetComponent<LineRenderer>() == null ? " " + (Vector2)p : "") + seen);
        }
    }

    /// <summary>
    /// The first matching component decides what is shown, in this order: a Level object shows its
    /// MeshRenderer colour, a bare Button shows only its position, and an object with nothing but a
    /// RectTransform, such as a matching slot, is listed with no text.
    /// </summary>
    static string Seen(GameObject g)
    {
        if (g.GetComponent<LineRenderer>() is LineRenderer line)
            return " from " + (Vector2)line.GetPosition(0) + " to " + (Vector2)line.GetPosition(1);
        // Newlines are escaped so that each object stays on one output line.
        if (g.GetComponent<TMP_Text>() is TMP_Text text) return " \"" + text.text.Replace("\n", "\\n") + "\"";
        if (g.GetComponent<TMP_InputField>() is TMP_InputField field) return " \"" + field.text + "\"";
        if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) return " value " + dropdown.value;
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) return " colour " + sprite.color;
        if (g.GetComponent<Renderer>() is Renderer renderer) return " colour " + renderer.material.color;
        if (g.GetComponent<Button>() is Button button) return button.interactable ? "" : " not interactable";
        return g.transform is RectTransform ? "" : null;
    }

    // ---- Scene layouts: what Unity's scene files hold, set as its scene loading sets them ----

    /// <summary>Sets a serialized field, public or private, as Unity's scene loading does.</summary>
    static T Set<T>(this T component, string field, object value) where T : Component
    {
        // GetField only finds fields declared on or visible to the runtime type, not private
        // fields of a base class; a misnamed field gives null here and a NullReferenceException
        // while the layout runs. Returning the component lets calls chain.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    /// <summary>
    /// The position is set before the parent, and the parent setter keeps world position, so x and
    /// y are world coordinates: Level2Flag at (0, 9) under Level2 at (0, 8) ends with localPosition
    /// (0, 1).
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        g.transform.position = new Vector3(x, y);
        g.transform.parent = parent?.transform;
        return g;
    }

    static T Text<T>(string name, float x, float y, string text, GameObject parent = null) where T : TMP_Text
    {
        T component = Obj(name, x, y, parent).AddComponent<T>();
        component.text = text;
        return component;
    }

    static Button Btn(string name, float x, float y, GameObject parent = null) => Obj(name, x, y, parent).AddComponent<Button>();

    /// <summary>
    /// The name is what AudioSource prints when the clip plays.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Returns the same object so that it can be deactivated inside a Set chain.
    /// </summary>
    static GameObject Inactive(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Each layout runs only when Frame loads its scene, after the old objects are cleared, so
    /// every load builds the scene afresh.
    /// </summary>
    public static void Register()
    {
        Engine.Register("MainMenu", () =>
        {
            MainMenuLevelChange menu = Obj("MainMenu").AddComponent<MainMenuLevelChange>();
            Btn("PlayButton", 0, 3).onClick.AddListener(menu.play);
            Button reset = Btn("ResetButton", 0, 0);
            // The reset handler is a component on the button itself.
            reset.onClick.AddListener(reset.gameObject.AddComponent<MainMenuResetData>().resetGame);
            Btn("ExitButton", 0, -3).onClick.AddListener(menu.exit);
        });

        Engine.Register("LessonSelect", () =>
        {
            AIDirector director = Obj("AIDirector").AddComponent<AIDirector>();
            director.Set("finishedLevelCountText", Text<TextMeshProUGUI>("FinishedText", -14, 11, "Levels finished: "));
            GameObject player = Obj("Player", 0, -9);
            player.AddComponent<MeshRenderer>().material.color = new Color(0.2f, 0.4f, 1f);
            GameObject plane = Obj("Plane", 0, 0);
            // Turns the plane's up direction to (0, 0, -1).
            plane.transform.rotation = Quaternion.FromToRotation(Vector3.up, Vector3.back);
            Obj("PathMake").AddComponent<PathMake>().Set("player", player).Set("plane", plane);

            GameObject popup = Obj("Popup", 0, -2, null, typeof(Canvas));
            Text<TextMeshProUGUI>("Level Description", 0, -1, "", popup);
            Button continueButton = Btn("ContinueButton", 0, -4, popup);
            Color[] colours = { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.2f) };
            for (int i = 0; i < 3; i++)
            {
                // Levels sit at x = -12, 0 and 12, the middle one at y = 8 and the others at y =
                // 5, each with its flag one unit higher.
                GameObject level = Obj("Level" + (i + 1), -12 + 12 * i, i == 1 ? 8 : 5);
                level.tag = "POI";
                level.AddComponent<MeshRenderer>().material.color = colours[i];
                Obj("Level" + (i + 1) + "Flag", -12 + 12 * i, i == 1 ? 9 : 6, level).AddComponent<MeshRenderer>().material.color = Color.white;
                // All three levels share one popup and one continue button.
                level.AddComponent<LevelTransfer>().Set("popup", popup.GetComponent<Canvas>()).Set("continueButton", continueButton);
                level.AddComponent<Highlight>();
            }
            // Deactivated after its children are added, so Find and Look do not see them until the
            // popup is activated.
            Inactive(popup);

            LevelSelectMenu menu = Obj("LevelSelectMenu").AddComponent<LevelSelectMenu>();
            GameObject menuPanel = Obj("Menu");
            menu.Set("popup", menuPanel);
            Btn("MenuButton", 16, 11).onClick.AddListener(menu.showMenu);
            Btn("CloseMenuButton", 0, 1, menuPanel).onClick.AddListener(menu.exitMenu);
            Btn("ExitGameButton", 0, -1, menuPanel).onClick.AddListener(menu.exitGame);
            Inactive(menuPanel);
        });

        Engine.Register("DragAndDrop", () =>
        {
            GameObject slot = Obj("Slot", 0, 1);
            slot.AddComponent<SpriteRenderer>();
            PuzzleSlot puzzleSlot = slot.AddComponent<PuzzleSlot>().Set("source", slot.AddComponent<AudioSource>()).Set("completeClip", Clip("complete"));
            GameObject manager = Obj("PuzzleManager");
            manager.tag = "PuzzleManager";
            PuzzleManager puzzle = manager.AddComponent<PuzzleManager>().Set("puzzleType", "DragAndDrop").Set("slot", puzzleSlot)
                .Set("QuestionText", Text<TextMeshPro>("QuestionText", 0, 10, "").gameObject)
                .Set("SlotText", Text<TextMeshPro>("SlotText", 0, 5, "").gameObject)
                .Set("correct", Inactive(Text<TextMeshPro>("Correct", 0, -2, "Correct!").gameObject))
                .Set("wrongHelpObj", Inactive(Text<TextMeshPro>("WrongHelp", 0, -3, "").gameObject));
            // Answers lie at x = -12, -6, 0, 6 and 12 at y = -8, and their text blocks at the same
            // x off the board at y = -40.
            for (int i = 1; i <= 5; i++)
            {
                puzzle.Set("Answer" + i, Obj("Answer" + i, -18 + 6 * i, -8));
                GameObject block = Obj("Textblock" + i, -18 + 6 * i, -40);
                Text<TextMeshPro>("Text", -18 + 6 * i, -40, "", block);
                block.AddComponent<Textblock>().Set("source", block.AddComponent<AudioSource>()).Set("pickUpClip", Clip("pickUp"))
                    .Set("dropClip", Clip("drop")).Set("slot", puzzleSlot).Set("manage", puzzle);
            }
            Menus();
        });

        Engine.Register("Matching", () =>
        {
            for (int i = 0; i < 8; i++)
            {
                // Slots 0 to 3 sit at x = -6 and 4 to 7 at x = 6, at y = 8, 4, 0 and -4. The 6 by
                // 3 size gives Slot0 corners from (-9, 6.5) to (-3, 9.5).
                GameObject slot = Obj("Slot" + i, i < 4 ? -6 : 6, 8 - 4 * (i % 4), null, typeof(RectTransform));
                slot.tag = "MatchingSlot";
                ((RectTransform)slot.transform).sizeDelta = new Vector2(6, 3);
                slot.AddComponent<MatchingSlot>().slotNum = i;
            }
            for (int i = 0; i < 8; i++)
            {
                // Buttons run from x = -14 to 14 in steps of 4 along y = -9.
                GameObject button = Obj("Button" + i, -14 + 4 * i, -9);
                button.tag = "MatchingButtons";
                Text<TextMeshProUGUI>("Text", -14 + 4 * i, -9, "", button);
                button.AddComponent<DragableButton>().Set("source", button.AddComponent<AudioSource>()).Set("pickUpClip", Clip("pickUp"))
                    .Set("dropClip", Clip("drop")).Set("correctClip", Clip("correct")).Set("wrongClip", Clip("wrong")).buttonNum = i;
            }
            GameObject manager = Obj("PuzzleManager");
            manager.tag = "PuzzleManager";
            manager.AddComponent<PuzzleManager>().Set("puzzleType", "Matching")
                .Set("QuestionText", Text<TextMeshProUGUI>("QuestionText", 0, 11, "").gameObject)
                .Set("correct", Inactive(Text<TextMeshPro>("Correct", 0, -6, "Correct!").gameObject))
                .lineMaterial = new Material("Line");
            Menus();
        });

        Engine.Register("Samples", () =>
        {
            // This dropdown starts at 0, while the placeholder dropdown keeps the stub's -1.
            TMP_Dropdown withoutPlaceholder = Obj("Dropdown", -6, 3).AddComponent<TMP_Dropdown>();
            withoutPlaceholder.value = 0;
            Button select = Btn("SelectButton", 0, -1);
            select.onClick.AddListener(Obj("DropdownSample").AddComponent<DropdownSample>()
                .Set("text", Text<TextMeshProUGUI>("SampleText", 0, 7, ""))
                .Set("dropdownWithoutPlaceholder", withoutPlaceholder)
                .Set("dropdownWithPlaceholder", Obj("PlaceholderDropdown", 6, 3).AddComponent<TMP_Dropdown>()).OnButtonClick);
            Obj("DigitField", -6, -6).AddComponent<TMP_InputField>().inputValidator = new TMP_DigitValidator();
            Obj("PhoneField", 6, -6).AddComponent<TMP_InputField>().inputValidator = new TMP_PhoneNumberValidator();
        });
    }

    /// <summary>The pause and help menus of both puzzle scenes.</summary>
    static void Menus()
    {
        // The Pause button sits at x = 16 and the Help button at x = 12, both on y = 11.
        Menu<LevelPauseMenu>("Pause", 16, m => m.showMenu, ("ResumeButton", m => m.resumeLevel), ("ExitLevelButton", m => m.exitLevel));
        Menu<LevelHelpMenu>("Help", 12, m => m.showMenu, ("HelpResumeButton", m => m.resumeLevel), ("URLButton", m => m.openURL));
    }

    /// <summary>NAMEButton opens the inactive NAMEMenu, which holds the given buttons.</summary>
    static void Menu<T>(string name, float x, Func<T, UnityAction> show, params (string name, Func<T, UnityAction> action)[] buttons) where T : Component
    {
        // T must have a field named NAMEMenu, such as PauseMenu. The given buttons are placed down
        // the menu at y = 1, -1, -3 and so on.
        GameObject menu = Obj(name + "Menu");
        Button open = Btn(name + "Button", x, 11);
        T script = open.gameObject.AddComponent<T>().Set(name + "Menu", menu);
        open.onClick.AddListener(show(script));
        for (int i = 0; i < buttons.Length; i++)
            Btn(buttons[i].name, 0, 1 - 2 * i, menu).onClick.AddListener(buttons[i].action(script));
        Inactive(menu);
    }
}
