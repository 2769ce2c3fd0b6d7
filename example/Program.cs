/*
 * Runs the scene built by GameScene.Build as a text-driven session. Each line from standard input
 * is one command: it presses keys, moves or edits objects, calls methods or RPCs, advances frames
 * or prints an object tree. Execute trims and splits a line, Run dispatches on its first word, and
 * any exception is reported so the loop goes on until input ends. Only wait, key and set call
 * Host.Frame themselves.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads one command a line from standard input and runs the
/// frame loop as the engine would.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes number parsing and printing use a dot as the decimal point,
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The first argument picks the game mode, "TDM" by default.
        GameScene.Build(args.Length > 0 ? args[0] : "TDM");
        string line;
        while ((line = Console.ReadLine()) != null) Execute(line);
    }

    public static void Frames(float seconds)
    {
        // Seconds become a whole number of frames of Time.deltaTime each: with a frame time of
        // 0.02, "wait 0.5" runs 25 frames. Zero or negative times run none.
        int count = (int)Math.Round(seconds / Time.deltaTime);
        for (int i = 0; i < count; i++) Host.Frame();
    }

    static GameObject Named(string name)
    {
        // Find is tried first, then FindAny. A miss prints a message and returns null, and callers
        // then drop the command.
        GameObject go = GameObject.Find(name) ?? GameObject.FindAny(name);
        if (go == null) Console.WriteLine("no object " + name);
        return go;
    }

    static object Parse(string text, Type type)
    {
        // int arrays come as comma-separated numbers and vectors as "x,y,z" with at least three
        // values. Enums are given by member name, and anything else goes through
        // Convert.ChangeType.
        if (type == typeof(int[])) return text.Split(',').Select(int.Parse).ToArray();
        if (type == typeof(Vector3))
        {
            float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type.IsEnum) return Enum.Parse(type, text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public static void Execute(string line)
    {
        // Blank lines and lines starting with # are skipped.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            Run(w, line);
        }
        catch (Exception e)
        {
            Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    static void Run(string[] w, string line)
    {
        GameObject go;
        switch (w[0])
        {
            case "wait":
                Frames(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                // key presses once and runs one frame; hold and release change the key state
                // without running a frame.
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Host.Frame();
                break;
            case "hold":
            case "release":
                Input.Hold((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w[0] == "hold");
                break;
            case "axis":
                Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture));
                break;
            case "click":
                if ((go = Named(w[1])) == null) return;
                // Every behaviour on the object with a public parameterless method of that name
                // gets it called, so several may run.
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = b.GetType().GetMethod(w[2], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
                    if (m != null) Host.Call(b, w[2]);
                }
                break;
            case "set":
                if ((go = Named(w[1])) == null) return;
                // Everything after the member name is the value, so strings may hold spaces. The
                // first component with a field of that name wins, and a field is preferred over a
                // writable property. One frame runs even if nothing matched.
                string value = string.Join(" ", w.Skip(3));
                foreach (Component c in go.GetComponents<Component>())
                {
                    FieldInfo f = c.GetType().GetField(w[2]);
                    PropertyInfo p = c.GetType().GetProperty(w[2]);
                    if (f != null) f.SetValue(c, Parse(value, f.FieldType));
                    else if (p != null && p.CanWrite) p.SetValue(c, Parse(value, p.PropertyType));
                    else continue;
                    break;
                }
                Host.Frame();
                break;
            case "place":
                if ((go = Named(w[1])) == null) return;
                // Needs x, y and z; an optional fourth number sets the rotation to that many
                // degrees about y.
                float[] n = w.Skip(2).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                go.transform.position = new Vector3(n[0], n[1], n[2]);
                if (n.Length > 3) go.transform.rotation = Quaternion.Euler(0f, n[3], 0f);
                break;
            case "rpc":
                if ((go = Named(w[1])) == null) return;
                // Takes the first [PunRPC] method of that name on any behaviour and parses
                // arguments from the words after it, skipping PhotonMessageInfo parameters. If
                // none is found the RPC is sent with no arguments. The object must have a
                // PhotonView.
                MethodInfo rpc = go.GetComponents<MonoBehaviour>().SelectMany(b => b.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    .FirstOrDefault(m => m.Name == w[2] && m.GetCustomAttribute<PunRPC>() != null);
                ParameterInfo[] ps = rpc == null ? new ParameterInfo[0] : rpc.GetParameters();
                object[] args = ps.Where(p => p.ParameterType != typeof(PhotonMessageInfo)).Select((p, i) => Parse(w[3 + i], p.ParameterType)).ToArray();
                go.GetComponent<PhotonView>().RPC(w[2], PhotonTargets.All, args);
                break;
            case "restart":
                GameScene.Build(w.Length > 1 ? w[1] : "TDM");
                break;
            case "show":
                if ((go = Named(w[1])) == null) return;
                Show(go, "");
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static bool Simple(Type t)
    {
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3);
    }

    static string Text(object v)
    {
        // Floats print with at most two decimals: 3.14159 gives 3.14 and 2.0 gives 2.
        if (v is float f) return f.ToString("0.##", CultureInfo.InvariantCulture);
        return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    static void Show(GameObject go, string indent)
    {
        // Prints the name, own active flag, world position and tag unless it is Untagged. Then it
        // lists each component except Transform with its public simple-typed fields, leaving out
        // those declared on UnityEngine.Object. Children follow, two spaces further in.
        Console.WriteLine(indent + go.name + (go.activeSelf ? " [active] " : " [inactive] ") + go.transform.position + (go.tag != "Untagged" ? " tag=" + go.tag : ""));
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            string fields = string.Join(" ", c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => Simple(f.FieldType) && f.DeclaringType != typeof(UnityEngine.Object)).Select(f => f.Name + "=" + Text(f.GetValue(c))));
            if (c is Behaviour b) fields = "enabled=" + b.enabled + " " + fields;
            // A PhotonView with no owner prints as "scene".
            if (c is PhotonView pv) fields += " owner=" + (pv.owner == null ? "scene" : pv.owner.name) + " isMine=" + pv.isMine;
            Console.WriteLine(indent + "  " + c.GetType().Name + ": " + fields.Trim());
        }
        foreach (Transform child in go.transform) Show(child.gameObject, indent + "  ");
    }
}
