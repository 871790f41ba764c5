// The host: plays the engine's part for the game. It loads the first scene, then reads typed commands, one a line,
// from standard input and steps the frame loop (see README).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    static int Main(string[] args)
    {
        string firstScene = args.Length > 0 ? args[0] : "LoginCreate";
        string service = FamilyService.Start(0);
        string urlMap = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", (string.IsNullOrEmpty(urlMap) ? "" : urlMap + ";")
            + FamilyService.UrlMap(service));
        GameStart.Install();
        Application.LoadLevel(firstScene);
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "quit":
                    return 0;
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    TypeText(rest);
                    break;
                case "console":
                    EngineLoop.Step(() => DebugConsole.Run(rest));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "drag":
                    Drag(rest);
                    break;
                case "gui":
                    GUI.Press(rest);
                    EngineLoop.Step();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }
        return 0;
    }

    static void Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f));
        for (int i = 0; i < frames; i++)
            EngineLoop.Step();
    }

    static T FindControl<T>(string path) where T : class
    {
        GameObject go = FindPath(path);
        if (go == null)
        {
            Console.WriteLine("no active object " + path);
            return null;
        }
        foreach (MonoBehaviour mb in go.GetComponents(typeof(MonoBehaviour)))
            if (mb is T control)
                return control;
        Console.WriteLine(path + " is not a control");
        return null;
    }

    // A tap on a UI control: its input delegates, then its value-changed delegates and the method it invokes.
    static void Tap(string path)
    {
        IUIObject control = FindControl<IUIObject>(path);
        if (control != null)
            EngineLoop.Step(() => control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = control }));
        Wait(0.1f);
    }

    // Types into a text field; on a slider, drags it to the value typed.
    static void TypeText(string rest)
    {
        int space = rest.IndexOf(' ');
        string path = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? "" : rest.Substring(space + 1);
        AutoSpriteControlBase control = FindControl<AutoSpriteControlBase>(path);
        if (control is UITextField field)
            EngineLoop.Step(() => field.Type(text));
        else if (control is UISlider slider)
            EngineLoop.Step(() =>
            {
                slider.Value = float.Parse(text, CultureInfo.InvariantCulture);
                slider.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = slider });
            });
        Wait(0.1f);
    }

    // A tap on a world object: its screen point through the camera that sees it (the game's own camera it is under,
    // else the camera in use, else the one that draws its layer), checked with a raycast; or on the screen point "X Y"
    // of the camera in use.
    static void Click(string name)
    {
        string[] point = name.Split(' ');
        Camera camera = Camera.main;
        Vector3? screen;
        if (point.Length == 2 && float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            screen = camera == null ? null : new Vector3(x, y, 0);
        else
            screen = ScreenPoint("click", name, out camera);
        if (screen == null)
            return;
        string at = "click " + name + " at (" + Mathf.RoundToInt(screen.Value.x) + ", " + Mathf.RoundToInt(screen.Value.y) + ")";
        if (screen.Value.x < 0 || screen.Value.y < 0 || screen.Value.x >= Screen.width || screen.Value.y >= Screen.height)
        {
            Console.WriteLine(at + " is off the screen (" + Screen.width + " x " + Screen.height + "): it reaches nothing");
            return;
        }
        RaycastHit hit;
        bool hits = Physics.Raycast(camera.ScreenPointToRay(screen.Value), out hit);
        Console.WriteLine(at + (hits ? " hits " + hit.collider.name : " hits nothing"));
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, screen.Value));
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, screen.Value, Time.deltaTime));
    }

    // A drag of one world object onto another: a finger down on the first, moved to the second and up there.
    static void Drag(string rest)
    {
        string[] names = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Camera camera;
        Vector3? from = names.Length == 2 ? ScreenPoint("drag", names[0], out camera) : null;
        Vector3? to = from == null ? null : ScreenPoint("drag", names[1], out camera);
        if (to == null)
            return;
        Console.WriteLine("drag " + names[0] + " to " + names[1] + ": (" + Mathf.RoundToInt(from.Value.x) + ", " + Mathf.RoundToInt(from.Value.y) + ") to ("
            + Mathf.RoundToInt(to.Value.x) + ", " + Mathf.RoundToInt(to.Value.y) + ")");
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, from.Value));
        EngineLoop.Step(() => FingerGestures.FireFingerMove(0, to.Value));
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, to.Value, Time.deltaTime));
    }

    // An object's screen point (its box's centre) through the camera that sees it.
    static Vector3? ScreenPoint(string command, string name, out Camera camera)
    {
        camera = null;
        GameObject target = FindPath(name);
        if (target == null)
        {
            Console.WriteLine(command + ": no active object " + name);
            return null;
        }
        for (Transform t = target.transform; t != null && camera == null; t = t.parent)
            camera = t.GetComponent<Camera>(); // a game's own camera that the object is under
        if (camera == null)
            camera = Camera.main;
        if (camera != null && (camera.cullingMask & (1 << target.layer)) == 0)
            camera = null; // not drawn by it (the UI's layer): through the camera that draws it
        foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
            if (camera == null && (c.cullingMask & (1 << target.layer)) != 0)
                camera = (Camera)c;
        if (camera == null)
        {
            Console.WriteLine(command + ": no camera");
            return null;
        }
        BoxCollider box = target.GetComponent<BoxCollider>();
        return camera.WorldToScreenPoint(box != null ? target.transform.TransformPoint(box.center) : target.transform.position);
    }

    // The scene, the money, the family, the camera in use, the preload screen, the sound, the active panels with their shown controls (by
    // the paths tap takes) and texts (a spinning body: its turn), the shown controls outside panels, and what OnGUI shows.
    static void Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + Application.loadedLevelName);
        GameObject model = GameObject.Find("Data Model/GlobalDataModel");
        GlobalDataModel data = model == null ? null : model.GetComponent<GlobalDataModel>();
        if (data != null && data.houseHold != null)
            sb.AppendLine("money: " + data.houseHold.BankBalance);
        HouseGame house = Object.FindObjectOfType(typeof(HouseGame)) as HouseGame;
        if (house != null && data != null && data.houseHold != null)
            ShowFamily(house, data, sb);
        if (data != null && data.weatherManager != null && data.weatherManager.hasInitialized)
            sb.AppendLine(Weather(data.weatherManager));
        VehicleController car = Object.FindObjectOfType(typeof(VehicleController)) as VehicleController;
        if (car != null) // the driving game's road: the car and the obstacles and safety points on it
        {
            string road = "road: car at (" + Mathf.RoundToInt(car.x) + ", " + Mathf.RoundToInt(car.y) + ")";
            foreach (ScrollingRoadObject o in Object.FindObjectsOfType(typeof(ScrollingRoadObject)))
                if (!o.Hidden)
                    road += ", " + o.name + " at (" + Mathf.RoundToInt(o.x) + ", " + Mathf.RoundToInt(o.y) + ")";
            sb.AppendLine(road);
        }
        foreach (HiddenThing thing in Object.FindObjectsOfType(typeof(HiddenThing)))
            if (thing.showingHintAnimation) // a hidden-object or attic game's hint
                sb.AppendLine("hint: " + PathOf(thing.transform) + " blinking");
        if (Camera.main != null)
            sb.AppendLine("camera: " + Camera.main.name + " facing " + Mathf.RoundToInt(Camera.main.transform.eulerAngles.y) % 360 + " degrees");
        foreach (PreloadScreen preload in Object.FindObjectsOfType(typeof(PreloadScreen)))
            sb.AppendLine("preload screen: " + Preload(preload));
        SoundFXManager sound = SoundFXManager.FindSoundFXManager();
        AudioSource music = sound == null ? null : sound.GetComponent<AudioSource>();
        if (music != null)
            sb.AppendLine("sound: music " + (music.clip == null ? "none" : music.clip.name) + " at " + sound.GetMusicVolume().ToString("0.00", CultureInfo.InvariantCulture)
                + ", effects at " + sound.fxVolume.ToString("0.00", CultureInfo.InvariantCulture) + PlayingEffects(sound, music));
        foreach (UIPanelBase panel in Object.FindObjectsOfType(typeof(UIPanelBase)))
        {
            sb.AppendLine("panel " + panel.name + (UIPanelManager.instance != null && UIPanelManager.instance.CurrentPanel == panel ? " (current)" : ""));
            ShowControls(panel.transform, PathOf(panel.transform), sb);
        }
        foreach (AutoSpriteControlBase control in Object.FindObjectsOfType(typeof(AutoSpriteControlBase)))
            if (control.gameObject.activeInHierarchy && !control.IsHidden() && control.transform.lossyScale != Vector3.zero
                && !InPanel(control.transform))
                sb.AppendLine("control " + PathOf(control.transform) + " " + ControlText(control));
        foreach (string text in GUI.Shown)
            sb.AppendLine("  gui " + text);
        Console.Write(sb.ToString());
    }

    // The household's supplies, and each member's figures, place and the animation played, with the action's progress.
    static void ShowFamily(HouseGame house, GlobalDataModel data, StringBuilder sb)
    {
        Household h = data.houseHold;
        sb.AppendLine("household: food " + h.FoodSupply + ", cleanliness " + h.Cleanliness + ", vitamins " + h.VitaminSupply + ", pet food " + h.PetFoodSupply
            + ", lemons " + h.LemonSupply + ", flowers " + h.FlowersGathered);
        foreach (Character c in house.getAllCharacters())
        {
            string line = "  " + c.Profile.Name + (c == data.CurrentCharacter ? " (current)" : "") + ": energy " + c.Energy + ", happiness " + c.Happiness + ", positives " + c.Positives;
            CharacterControls controls = c.playerControls;
            if (controls != null)
            {
                line += ", at (" + Mathf.RoundToInt(controls.transform.position.x) + ", " + Mathf.RoundToInt(controls.transform.position.z) + ")";
                line += Playing(controls.thisAnimation);
                if (controls.performingAction)
                    line += " " + Mathf.RoundToInt(controls.progressBar.Value * 100) + "%";
            }
            sb.AppendLine(line);
        }
        foreach (Pet pet in Object.FindObjectsOfType(typeof(Pet)))
        {
            string line = "  pet " + pet.name + ": at (" + Mathf.RoundToInt(pet.transform.position.x) + ", " + Mathf.RoundToInt(pet.transform.position.z) + ")";
            line += Playing(pet.animation);
            NeedIcon need = pet.GetComponentInChildren<NeedIcon>();
            sb.AppendLine(line + (need != null && need.bubbleRenderer.enabled ? ", needs food" : ""));
        }
        foreach (GardenPlot plot in Object.FindObjectsOfType(typeof(GardenPlot)))
        {
            string line = "  garden plot " + plot.name + ":";
            foreach (Transform model in plot.transform)
                if (model.GetComponent<MeshRenderer>().enabled)
                    line += " " + model.name;
            sb.AppendLine(line);
        }
    }

    // the animation that plays
    static string Playing(Animation animation)
    {
        foreach (AnimationState state in animation)
            if (animation.IsPlaying(state.name))
                return ", " + state.name;
        return "";
    }

    // The weather, its disaster chances and the grass of the lot.
    static string Weather(WeatherManager weather)
    {
        var chances = new System.Collections.Generic.List<string>();
        foreach (DisasterEffect effect in weather.currentWeather.disasterEffects)
            chances.Add(effect.disasterType.name + " " + effect.percentChanceMin + "-" + effect.percentChanceMax + "%");
        GameObject lot = GameObject.Find("House Architecture/Floors/Lot");
        return "weather: " + weather.basicWeather + ", " + weather.currentWeather.name + ", " + weather.currentTemp + " degrees, disasters "
            + string.Join(", ", chances) + (lot == null ? "" : "; lot " + lot.renderer.material.name);
    }

    // the preload screen's background, where it is drawn, and its text and spinner while they are shown
    static string Preload(PreloadScreen preload)
    {
        GUITexture background = preload.GetComponentInChildren<GUITexture>();
        Rect r = background.pixelInset;
        SpriteText text = preload.GetComponentInChildren<SpriteText>();
        SpinnySprite spinner = preload.GetComponentInChildren<SpinnySprite>();
        return background.texture.name + " " + background.texture.width + "x" + background.texture.height + " drawn at (" + r.x + ", " + r.y + ") "
            + r.width + "x" + r.height + (text != null ? ", " + text.Text : "") + (spinner != null ? ", spinner turned " + Mathf.RoundToInt(spinner.transform.eulerAngles.z) + " degrees" : "");
    }

    // the effects that play now, beside the music
    static string PlayingEffects(SoundFXManager sound, AudioSource music)
    {
        var playing = new System.Collections.Generic.List<string>();
        foreach (AudioSource source in sound.gameObject.GetComponents(typeof(AudioSource)))
            if (source != music && source.isPlaying)
                playing.Add(source.clip.name + (source.loop ? " (loop)" : ""));
        return playing.Count == 0 ? "" : ", playing " + string.Join(", ", playing);
    }

    // the path from the root, as tap takes it
    static string PathOf(Transform t)
    {
        return (t.parent == null ? "" : PathOf(t.parent) + "/") + PathName(t);
    }

    // An active object by name or path, as GameObject.Find takes them; in a path, of siblings of the same name
    // "Row[2]" is the second, as show prints them.
    static GameObject FindPath(string path)
    {
        if (path.IndexOf('[') < 0)
            return GameObject.Find(path);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int place = 1, open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, open);
                place = int.Parse(part.Substring(open + 1, part.Length - open - 2), CultureInfo.InvariantCulture);
            }
            Transform next = null;
            foreach (Transform t in Children(found))
                if (t.name == name && --place == 0)
                {
                    next = t;
                    break;
                }
            if (next == null)
                return null;
            found = next;
        }
        return found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    // the children of an object, or the objects at the root
    static System.Collections.Generic.IEnumerable<Transform> Children(Transform parent)
    {
        if (parent != null)
        {
            foreach (Transform t in parent)
                yield return t;
            yield break;
        }
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
            if (t.parent == null)
                yield return t;
    }

    static bool InPanel(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<UIPanelBase>() != null)
                return true;
        return false;
    }

    // the name in a path, with its place among siblings (or objects at the root) of the same name
    static string PathName(Transform child)
    {
        int place = 0, count = 0;
        foreach (Transform sibling in Children(child.parent))
        {
            if (sibling.name != child.name)
                continue;
            count++;
            if (sibling == child)
                place = count;
        }
        return count > 1 ? child.name + "[" + place + "]" : child.name;
    }

    // a control's text, with a slider's value, a toggle's state and whether it is disabled
    static string ControlText(AutoSpriteControlBase control)
    {
        return "[" + control.Text + "]" + (control is UISlider slider ? " = " + slider.Value.ToString("0.00", CultureInfo.InvariantCulture) : "")
            + (control is UIStateToggleBtn toggle ? " " + toggle.StateName : "") + (control.controlIsEnabled ? "" : " (disabled)");
    }

    static void ShowControls(Transform parent, string path, StringBuilder sb)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf || child.localScale == Vector3.zero || child.GetComponent<UIPanelBase>() != null)
                continue;
            string childPath = path + "/" + PathName(child);
            string text = null;
            if (child.GetComponent<AutoSpriteControlBase>() is AutoSpriteControlBase control && !control.IsHidden())
                text = ControlText(control);
            else if (child.GetComponent<SpriteText>() is SpriteText label && !label.IsHidden() && label.Text.Length > 0)
                text = label.Text;
            else if (child.GetComponent<PackedSprite>() is PackedSprite sprite && !sprite.IsHidden() && parent.GetComponent<UIPanelBase>() != null && child.childCount == 0)
                text = "(shown)"; // a panel's own sprite, e.g. a fuel chit
            else if (child.GetComponent<UIScrollList>() is UIScrollList list && list.Count > 0)
                text = "scrolled to " + list.ScrollPosition.ToString("0.00", CultureInfo.InvariantCulture);
            else if (child.GetComponent<Rigidbody>() is Rigidbody body)
                text = "turned " + Mathf.RoundToInt(child.eulerAngles.z) + " degrees" + (body.angularVelocity == Vector3.zero ? "" : ", spinning");
            if (text != null)
                sb.AppendLine("  " + childPath + " " + text.Replace("\n", " "));
            ShowControls(child, childPath, sb);
        }
    }
}
