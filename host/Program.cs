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
            + "https://prod.gameservice.example/familyservice/=" + service + "familyservice/");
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
                case "key":
                    Console.WriteLine("key " + rest + ": no script reads keys");
                    EngineLoop.Step();
                    break;
                case "click":
                    Click(rest);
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

    // A tap on a world object: its screen point through the camera that sees it, checked with a raycast.
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("click: no active object " + name);
            return;
        }
        Camera camera = Camera.main;
        foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
            if (camera == null && (c.cullingMask & (1 << target.layer)) != 0)
                camera = (Camera)c;
        if (camera == null)
        {
            Console.WriteLine("click: no camera");
            return;
        }
        BoxCollider box = target.GetComponent<BoxCollider>();
        Vector3 screen = camera.WorldToScreenPoint(box != null ? target.transform.TransformPoint(box.center) : target.transform.position);
        RaycastHit hit;
        bool hits = Physics.Raycast(camera.ScreenPointToRay(screen), out hit);
        Console.WriteLine("click " + name + " at (" + Mathf.RoundToInt(screen.x) + ", " + Mathf.RoundToInt(screen.y) + ")" + (hits ? " hits " + hit.collider.name : " hits nothing"));
        EngineLoop.Step();
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        var sb = new StringBuilder();
        foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
        {
            var go = (GameObject)o;
            if (go.transform.parent == null)
                ShowTree(go.transform, 1, sb);
        }
        foreach (string text in GUI.Shown)
            sb.AppendLine("  gui " + text);
        Console.Write(sb.ToString());
    }

    static void ShowTree(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
            return;
        sb.Append(new string(' ', depth * 2)).AppendLine(t.name);
        foreach (Transform child in t)
            ShowTree(child, depth + 1, sb);
    }
}
