// The example host: builds the scene and turns typed commands into what the engine would do
// (time passing, a UI button's click or an animation clip's event, a held key), and prints the
// game state on `show`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps no state of its own: each command acts on the scene that Start built, so Start runs before
/// the first Execute, and Show reports a missing StartupSetup rather than failing.
/// </summary>
public static class Host
{
    /// <summary>
    /// DeclaredOnly makes GetMethods list only the methods a type declares itself. That is why
    /// FindMethod walks the base chain by hand, checking a derived type's methods before its
    /// bases'.
    /// </summary>
    const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    /// <summary>
    /// Every parse and format goes through the invariant culture, so "wait 0.5" means half a second
    /// whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Printed unchanged by help; the command words listed here match the cases in Execute.
    /// </summary>
    public const string HelpText =
        "commands:\n" +
        "  wait SECONDS                 run the game for SECONDS of game time (60 frames a second)\n" +
        "  step [FRAMES]                run FRAMES frames (default 1)\n" +
        "  tap Name.Method [ARGUMENT]   call Method on the first script of type Name (or the GameObject named Name),\n" +
        "                               as a button click or animation event would; e.g. tap GUIManager.ButtonPlay\n" +
        "  key NAME                     hold key NAME for one frame, e.g. key escape\n" +
        "  show                         print the game state, the next obstacle line and the visible texts\n" +
        "  help                         this list\n" +
        "  quit                         end the program";

    /// <summary>
    /// Clears the engine, builds a fresh scene and runs its first frame, so the scripts' Awake and
    /// Start have run before anything is seen, as in the engine. PlayerPrefs path and random seed are the caller's.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        SceneBuilder.Build();
        Engine.Step();
    }

    /// <summary>Runs one command line; returns false when the program should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator splits on whitespace, and the count of 2 keeps everything after the
        // first word as one piece, so "tap X.Y some text" gives "tap" and "X.Y some text".
        string[] parts = (line ?? "").Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing but still reports whether quitting was requested.
        if (parts.Length == 0) return !Application.isQuitRequested;
        // Only the command word is lower-cased; the rest keeps its case, which tap needs for type
        // and method names.
        string cmd = parts[0].ToLowerInvariant();
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (cmd)
        {
            case "quit":
            case "exit":
                return false;
            case "help":
                output.WriteLine(HelpText);
                break;
            case "wait":
                float seconds;
                // Rejects non-numbers and negative times; "wait 1e-1" is accepted because
                // NumberStyles.Float allows exponents.
                if (!float.TryParse(rest, NumberStyles.Float, Inv, out seconds) || seconds < 0f)
                    output.WriteLine("error: usage: wait SECONDS");
                else
                    Engine.Run(seconds);
                break;
            case "step":
                int frames = 1;
                // With no argument, frames stays 1; "step 0" is valid and runs nothing. The loop
                // stops as soon as a frame requests quit, so no further frames run.
                if (rest.Length > 0 && (!int.TryParse(rest, NumberStyles.Integer, Inv, out frames) || frames < 0))
                    output.WriteLine("error: usage: step [FRAMES]");
                else
                    for (int i = 0; i < frames && !Application.isQuitRequested; i++) Engine.Step();
                break;
            case "key":
                if (rest.Length == 0) { output.WriteLine("error: usage: key NAME"); break; }
                // The key is held and then exactly one frame runs, so the scripts see it during
                // that frame.
                Engine.HoldKey(rest);
                Engine.Step();
                break;
            case "tap":
                Tap(rest, output);
                break;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("error: unknown command '" + parts[0] + "' (type help)");
                break;
        }
        // Every command ends by checking for a quit requested during it, so a tap that calls
        // Application.Quit ends the program just as quit would.
        return !Application.isQuitRequested;
    }

    // ---- tap ----

    static void Tap(string rest, TextWriter output)
    {
        // The first word is Name.Method; the optional second piece is all the remaining text,
        // spaces included.
        string[] words = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        // LastIndexOf splits at the final dot, so "A.B.M" targets "A.B" and calls M. A missing,
        // leading or trailing dot falls into the usage error.
        int dot = words.Length > 0 ? words[0].LastIndexOf('.') : -1;
        if (dot <= 0 || dot == words[0].Length - 1)
        {
            output.WriteLine("error: usage: tap Name.Method [ARGUMENT]");
            return;
        }
        string targetName = words[0].Substring(0, dot);
        string methodName = words[0].Substring(dot + 1);
        string argument = words.Length > 1 ? words[1].Trim() : null;

        object target = null;
        Animator holder = null;
        // A script type name wins over a GameObject name; the GameObject lookup runs only when no
        // Component or StateMachineBehaviour type has that simple name.
        Type scriptType = FindType(targetName);
        if (scriptType != null)
        {
            // Objects are searched in Engine.Objects order, and the first component of the type
            // ends the search. Only when an object has none are its animators' state behaviours
            // checked.
            foreach (GameObject go in Engine.Objects)
            {
                Component[] found = go.GetComponents(scriptType);
                if (found.Length > 0) { target = found[0]; break; }
                // A state machine behaviour is reached through the animator that holds it.
                foreach (Animator a in go.GetComponents<Animator>())
                    if (target == null) { target = a.stateBehaviours.FirstOrDefault(b => scriptType.IsInstanceOfType(b)); holder = a; }
                // Once a behaviour is found, holder is the animator it came from; later animators
                // are skipped because target is already set.
                if (target != null) break;
            }
            if (target == null)
            {
                output.WriteLine("error: no " + targetName + " in the scene");
                return;
            }
        }
        else
        {
            // Falls back to the GameObject itself, so only methods declared on GameObject or its
            // bases, short of object, can be tapped this way.
            target = Engine.Objects.FirstOrDefault(go => go.name == targetName);
            if (target == null)
            {
                output.WriteLine("error: no script type or GameObject named " + targetName);
                return;
            }
        }

        // State behaviours are looked up by public name alone, whatever their parameter count.
        // Other targets need a method whose required and optional parameters allow exactly the
        // number of arguments given.
        MethodInfo method = target is StateMachineBehaviour ? target.GetType().GetMethod(methodName)
            : FindMethod(target.GetType(), methodName, argument == null ? 0 : 1);
        if (method == null)
        {
            output.WriteLine("error: " + target.GetType().Name + " has no method " + methodName + (argument == null ? " without arguments" : " taking one argument"));
            return;
        }
        ParameterInfo[] ps = method.GetParameters();
        object[] args = new object[ps.Length];
        // Parameters beyond the typed one are filled in: an Animator gets the animator that held
        // the behaviour (null for an ordinary script), a value type without a default gets its
        // zero value, and the rest get their declared default or Type.Missing.
        for (int i = 0; i < ps.Length; i++)
        {
            // Only the first parameter takes the typed argument.
            if (i == 0 && argument != null)
            {
                try { args[0] = Convert(argument, ps[0].ParameterType); }
                catch (Exception)
                {
                    output.WriteLine("error: cannot convert '" + argument + "' to " + ps[0].ParameterType.Name);
                    return;
                }
            }
            else if (ps[i].ParameterType == typeof(Animator)) args[i] = holder;
            else if (!ps[i].HasDefaultValue && ps[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(ps[i].ParameterType);
            else args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : Type.Missing;
        }
        try
        {
            object result = method.Invoke(target, args);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            // A method returning an IEnumerator is started as a coroutine on the target, so its
            // body runs over the following frames. On a target that is not a MonoBehaviour, the
            // enumerator is not run.
            if (routine != null && mb != null) mb.StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps whatever the method throws, so the inner exception is printed; the
            // command loop carries on.
            Exception inner = e.InnerException ?? e;
            output.WriteLine("exception: " + inner.GetType().Name + ": " + inner.Message);
        }
        catch (Exception e)
        {
            // Other failures, such as an argument list that Invoke rejects, are printed the same
            // way.
            output.WriteLine("exception: " + e.GetType().Name + ": " + e.Message);
        }
    }

    // A script type of the game, or a component type of the engine stand-in, by simple name.
    static Type FindType(string name)
    {
        // The game's assembly, the one holding StartupSetup, is searched before the one holding
        // GameObject. A game type therefore shadows an engine type with the same simple name, and
        // the first match wins.
        Assembly[] assemblies = { typeof(StartupSetup).Assembly, typeof(GameObject).Assembly };
        foreach (Assembly asm in assemblies)
            foreach (Type t in asm.GetTypes())
                if (t.Name == name && (typeof(Component).IsAssignableFrom(t) || typeof(StateMachineBehaviour).IsAssignableFrom(t))) return t;
        return null;
    }

    // The method named name on type or its bases that can take argCount arguments (the rest optional).
    static MethodInfo FindMethod(Type type, string name, int argCount)
    {
        // Walks from the type up to, but not including, object. For M(int a, bool b = false),
        // required is 1 and the length is 2, so argCount 1 matches and argCount 0 does not.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(InstanceAll))
            {
                // Generic definitions are skipped because Invoke cannot call them without type
                // arguments.
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                ParameterInfo[] ps = m.GetParameters();
                int required = ps.Count(p => !p.HasDefaultValue);
                if (argCount >= required && argCount <= ps.Length) return m;
            }
        return null;
    }

    static object Convert(string text, Type type)
    {
        if (type == typeof(string)) return text;
        // "1" maps to true; any other text goes to bool.Parse, which takes true or false in any
        // case. A throw there is reported by Tap as a conversion error.
        if (type == typeof(bool)) return text == "1" || bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text, NumberStyles.Integer, Inv);
        if (type == typeof(float)) return float.Parse(text, NumberStyles.Float, Inv);
        if (type == typeof(double)) return double.Parse(text, NumberStyles.Float, Inv);
        // Enum names match case-insensitively, so "one" finds One.
        if (type.IsEnum) return Enum.Parse(type, text, true);
        // Any other type goes through IConvertible with the invariant culture.
        return System.Convert.ChangeType(text, type, Inv);
    }

    // ---- show ----

    /// <summary>The text the `show` command prints.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        StartupSetup ss = StartupSetup.Instance;
        // Without the setup script there is no player to read, so only this line is printed.
        if (ss == null) return "no StartupSetup in the scene\n";
        ObstacleBehaviour ob = ss.player.GetComponent<ObstacleBehaviour>();
        SpriteRenderer playerSpr = ss.player.GetComponent<SpriteRenderer>();
        Vector3 p = ss.player.transform.position;

        sb.AppendLine(string.Format(Inv, "state {0}  wave {1}  countToNextWave {2}  score {3}  hScore {4}  hRank {5}  currency {6}",
            ss.currentGameState, ss.wave, ss.countToNextWave, ss.score, ss.hScore, ss.hRank, ss.currency));
        sb.AppendLine(string.Format(Inv, "curWaveSpeed {0:0.###}  timeScale {1:0.###}  tutorialEnabled {2}  frame {3}  time {4:0.##}",
            ss.curWaveSpeed, Time.timeScale, ss.tutorialEnabled, Engine.Frame, Time.time));

        // lane is the index of the obstacleXLocsG entry nearest the player's x. The strict < keeps
        // the lower index on a tie, so with all entries equal, lane stays 0.
        int lane = 0;
        for (int i = 1; i < ss.obstacleXLocsG.Length; i++)
            if (Math.Abs(ss.obstacleXLocsG[i] - p.x) < Math.Abs(ss.obstacleXLocsG[lane] - p.x)) lane = i;
        sb.AppendLine(string.Format(Inv, "player lane {0}  x {1:0.###}  y {2:0.###}  colour {3}  isDead {4}",
            lane, p.x, p.y, Hex(playerSpr.color), ob.isDead));

        // next is the lowest line strictly above the player; a line level with the player is not
        // counted.
        GameObject next = null;
        foreach (GameObject line in ss.obstacleLines)
            if (line.transform.position.y > p.y && (next == null || line.transform.position.y < next.transform.position.y))
                next = line;
        if (next != null)
        {
            // The bracketed number is the distance up to that line: a line at 4.55 with the player
            // at -2.7 prints +7.25.
            sb.Append(string.Format(Inv, "next line {0} y {1:0.###} (+{2:0.###}):", next.name, next.transform.position.y, next.transform.position.y - p.y));
            foreach (Transform child in next.transform)
            {
                SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
                if (sr == null) continue;
                // A * marks an obstacle whose colour exactly equals the player's.
                sb.Append(' ').Append(Hex(sr.color)).Append(sr.color == playerSpr.color ? "*" : "");
            }
            // Only the first child's collider is checked: when it is disabled, the line prints
            // "(passed)". A line with no children, or no collider on the first child, prints
            // nothing extra.
            BoxCollider2D first = next.transform.childCount > 0 ? next.transform.GetChild(0).GetComponent<BoxCollider2D>() : null;
            sb.AppendLine(first != null && !first.enabled ? "  (passed)" : "");
            DebuffControl dc = next.GetComponent<DebuffControl>();
            if (dc != null)
                sb.AppendLine(string.Format("  debuffs: deathWall {0}  easyDeathWall {1}  dareDevil {2}  seekNDestroy {3}",
                    dc.deathWall, dc.easyDeathWall, dc.dareDevil, dc.seekNDestroy));
        }
        else sb.AppendLine("next line: none above the player");

        sb.AppendLine("texts:");
        // Texts are listed in Engine.Objects order, only those active and enabled, so hidden menus
        // do not appear. Newlines are escaped to keep each text on one line.
        foreach (GameObject go in Engine.Objects)
            foreach (Text t in go.GetComponents<Text>())
                if (t.isActiveAndEnabled)
                    sb.AppendLine("  " + go.name + ": " + (t.text ?? "").Replace("\n", "\\n"));
        return sb.ToString();
    }

    /// <summary>
    /// Prints RGBA, two hex digits per channel, so Color.white prints #FFFFFFFF.
    /// </summary>
    static string Hex(Color c)
    {
        return "#" + Byte(c.r) + Byte(c.g) + Byte(c.b) + Byte(c.a);
    }

    static string Byte(float v)
    {
        // Clamps to 0..1 before scaling so every channel fits two digits: 0.06 gives 15.3, rounds
        // to 15 and prints 0F.
        return ((int)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f)).ToString("X2");
    }
}
