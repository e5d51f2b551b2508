// The player's actions, one a line: what a finger, the physics or the engine's editor would do.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Actions
{
    /// <summary>
    /// Splits the line on spaces, dropping empty entries, and dispatches on the first word. A
    /// missing argument makes parts[n] throw IndexOutOfRangeException, which Main catches and
    /// prints like any other failure.
    /// </summary>
    public static void Run(string line)
    {
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                Host.Wait(Number(parts[1]));
                break;
            case "click":
                // click NAME METHOD [ARG] calls SendMessage on the named object, passing the
                // fourth word as the argument, or null when the line has only three words.
                Named(parts[1]).SendMessage(parts[2], parts.Length > 3 ? parts[3] : null);
                break;
            case "set":
                // Splits again with a limit of four so the value keeps its inner spaces. For
                // example, "set Label Text.text hi there" gives the value "hi there". With no
                // fourth word the value is the empty string.
                string[] setParts = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
                Set(Named(setParts[1]), setParts[2], setParts.Length > 3 ? setParts[3] : string.Empty);
                break;
            case "touch":
                Host.Touch(Number(parts[1]), Number(parts[2]));
                break;
            case "release":
                Host.Release();
                break;
            case "hit":
                // hit NAME TAG looks up the tag first, then the object through GameObject.Find. If
                // that finds nothing it falls back to Named, which throws when Host.FindAny also
                // finds nothing.
                GameObject other = GameObject.FindWithTag(parts[2]);
                if (other == null)
                    throw new ArgumentException("no active object tagged " + parts[2]);
                Host.Hit(GameObject.Find(parts[1]) ?? Named(parts[1]), other.GetComponent<Collider>());
                break;
            case "load":
                // Host.Frame runs once after the load, as Main does after its first LoadScene.
                SceneManager.LoadScene(int.Parse(parts[1]));
                Host.Frame();
                break;
            case "screen":
                foreach (string shown in Host.ScreenLines())
                    Console.WriteLine(shown);
                break;
            default:
                throw new ArgumentException("unknown action " + parts[0]);
        }
    }

    static float Number(string text)
    {
        // Uses the invariant culture, so "0.5" parses as one half whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static GameObject Named(string name)
    {
        GameObject found = Host.FindAny(name);
        if (found == null)
            throw new ArgumentException("no object named " + name);
        return found;
    }

    // COMPONENT.MEMBER = value, as typing, a slider or the physics would set it
    static void Set(GameObject target, string path, string value)
    {
        // For "CarController._fuelRate", names[0] selects the first component whose short type
        // name is CarController. A field with that name wins over a property, and both public and
        // private instance members can be reached. A path without a dot makes names[1] throw.
        string[] names = path.Split('.');
        Component component = Array.Find(target.GetComponents<Component>(), c => c.GetType().Name == names[0]);
        if (component == null)
            throw new ArgumentException(target.name + " has no " + names[0]);
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        FieldInfo field = component.GetType().GetField(names[1], flags);
        PropertyInfo property = field == null ? component.GetType().GetProperty(names[1], flags) : null;
        if (field == null && property == null)
            throw new ArgumentException(names[0] + " has no " + names[1]);
        Type type = field != null ? field.FieldType : property.PropertyType;
        object parsed;
        // A Vector3 value is written as "x,y,z", for example "0,4.5,-2", and each part goes
        // through Number. Every other type goes through Convert.ChangeType with the invariant
        // culture, so a value that doesn't parse throws before anything is assigned.
        if (type == typeof(Vector3))
        {
            string[] xyz = value.Split(',');
            parsed = new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
        }
        else
        {
            parsed = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        if (field != null)
            field.SetValue(component, parsed);
        else
            property.SetValue(component, parsed);
    }
}
