// The scene table: the code that builds each scene the scripts load, in place of the editor's scene files.
// Each scene is a root object named after it with an AudioSource and the scene's script; every null public
// GameObject, Component, Sprite or AudioClip field gets a blank placeholder named after the field (GameObjects
// start inactive, like the panels the code opens), then the values that the scene sets.
using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The current scene's prefab holder. Script sets it to null, so each scene's first Prefab call
    /// makes a new holder.
    /// </summary>
    static GameObject prefabs;

    public static void Register()
    {
        // Each entry is a builder that SceneManager.LoadScene runs. Several scenes share one
        // builder, which is given a different root name or script type.
        SceneManager.scenes["Login"] = Login;
        SceneManager.scenes["Home"] = Home;
        SceneManager.scenes["GameSum"] = () => Calculations("GameSum");
        SceneManager.scenes["GameSum2"] = () => Calculations("GameSum2");
        SceneManager.scenes["GameSumNumber"] = () => Counters(Script<GameSumNumber>("GameSumNumber"));
        SceneManager.scenes["GameMinNumber"] = () => Counters(Script<GameMinNumber>("GameMinNumber"));
        SceneManager.scenes["GameMaxNumber"] = () => Numbers(Script<GameMaxNumber>("GameMaxNumber"));
        SceneManager.scenes["GameMinNumber2"] = () => Numbers(Script<GameMinNumber2>("GameMinNumber2"));
        SceneManager.scenes["GameColor"] = Colors;
        SceneManager.scenes["GameMemory"] = Memory;
        SceneManager.scenes["Sudoku"] = Sudoku;
        SceneManager.scenes["BonusStage"] = BonusStage;
    }

    static void Login()
    {
        Login s = Script<Login>("Login");
        // Fields assigned before Fill are kept, because Fill only fills nulls. sendcodeb sits
        // under panelrecover, so it shows and hides with that panel.
        s.panelrecover = Child(s.gameObject, "panelrecover", false);
        s.sendcodeb = Child(s.panelrecover, "sendcodeb", true, typeof(Button));
        Fill(s);
    }

    static void Home()
    {
        Home s = Script<Home>("Home");
        s.avatararray = Sprites("avatar", 10);
        s.medalarray = Sprites("medal", 3);
        s.traininglvlarray = Sprites("traininglvl", 8);
        s.smokearray = Sprites("smoke", 10);
        s.trainingtxtarray = new[] { "MATH", "MATH REVERSE", "SUM ME UP", "SUBTRACT ME DOWN", "BIG PIECE", "LITTLE PIECE", "COLORS", "MEMORY" };
        // Eight entries, the same count as trainingtxtarray and traininglvlarray.
        s.trainingunlockarray = new[] { 0, 5, 5, 10, 10, 15, 15, 20 };
        s.userleader = Prefab("userleader");
        // The named children go on the prefab itself, so each copy made from it carries them.
        Children(s.userleader, typeof(Text), "user", "punti", "pos", "startxt");
        Children(s.userleader, typeof(Image), "img", "medal");
        s.gameuserlist = Prefab("gameuserlist", typeof(Image));
        Children(s.gameuserlist, typeof(Text), "User1", "User2", "Puntiuser1", "Puntiuser2", "puntip", "coinp");
        Children(s.gameuserlist, typeof(Image), "avatimg1", "avatimg2");
        s.leaderboards = Child(s.gameObject, "leaderboards", false);
        s.panelleader = Child(s.leaderboards, "panelleader", true);
        s.gamelist = Child(s.gameObject, "gamelist", false);
        s.panelgamelistincorso = Child(s.gamelist, "panelgamelistincorso", true);
        s.skipb = Child(s.gameObject, "skipb", false, typeof(Button));
        s.smoke = Child(s.gameObject, "smoke", false, typeof(Image));
        // Colours are structs and never null, so Fill would leave them at their default; they have
        // to be set here.
        s.green = Color.green;
        s.white = new Color(1, 1, 1);
        s.red = Color.red;
        Fill(s);
        // IAP is added after Fill(s) so that it takes Home's gemme, which Fill has filled if the
        // scene left it null, and the two scripts share one object. Fill(iap) then creates IAP's
        // other missing fields under the same root.
        IAP iap = s.gameObject.AddComponent<IAP>();
        iap.gemme = s.gemme;
        Fill(iap);
    }

    // MATH and MATH REVERSE: both run Game.
    static void Calculations(string scene)
    {
        Game s = Script<Game>(scene);
        // calc and scrolllist are set before Counters runs Fill, so Fill keeps them.
        s.calc = Prefab("calc", typeof(Text));
        s.scrolllist = Child(s.gameObject, "scrolllist", true);
        Counters(s);
    }

    static void Counters(MonoBehaviour s)
    {
        // Fill runs first so that punti, multip and pointg exist before their starting text is
        // set. Each is read back by field name and cast to Text.
        Fill(s);
        Text(s, "punti").text = "0";
        Text(s, "multip").text = "1x";
        Text(s, "pointg").text = "100";
    }

    // BIG PIECE and LITTLE PIECE: a prefab button with a child Text.
    static void Numbers(MonoBehaviour s)
    {
        // The prefab is named maxnum or minnum, and the line below stores it in the script's field
        // of that same name. Setting it and panel by reflection lets one builder serve both
        // GameMaxNumber and GameMinNumber2.
        GameObject number = Prefab(s is GameMaxNumber ? "maxnum" : "minnum", typeof(Button));
        Child(number, "Text", true, typeof(Text));
        s.GetType().GetField(number.name).SetValue(s, number);
        s.GetType().GetField("panel").SetValue(s, Child(s.gameObject, "Panel", true));
        Counters(s);
    }

    static void Colors()
    {
        GameColor s = Script<GameColor>("GameColor");
        // Fourteen colours running from i=0, which is (0, 1, 0.5), to i=13, which is (1, 0, 0.5).
        // colordiffarray is the same ramp with blue at 0.6 instead of 0.5, so each pair differs
        // only in blue.
        s.colorarray = Enumerable.Range(0, 14).Select(i => new Color(i / 13f, 1 - i / 13f, 0.5f)).ToArray();
        s.colordiffarray = Enumerable.Range(0, 14).Select(i => new Color(i / 13f, 1 - i / 13f, 0.6f)).ToArray();
        s.color = Prefab("color", typeof(Image), typeof(Button));
        s.panel = Child(s.gameObject, "Panel", true, typeof(GridLayoutGroup));
        Counters(s);
    }

    static void Memory()
    {
        GameMemory s = Script<GameMemory>("GameMemory");
        s.backcard = new Sprite { name = "backcard" };
        s.card = Prefab("card", typeof(Button), typeof(GridLayoutGroup));
        // The card's img child starts on the same backcard sprite object that the script holds.
        Child(s.card, "img", true, typeof(Image)).GetComponent<Image>().sprite = s.backcard;
        s.panel = Child(s.gameObject, "Panel", true, typeof(GridLayoutGroup));
        // AddRange, not assignment: avatararray must already exist on the script, and the ten
        // sprites are appended to it.
        s.avatararray.AddRange(Sprites("avatar", 10));
        Counters(s);
    }

    static void Sudoku()
    {
        creategrid s = Script<creategrid>("Sudoku");
        GameObject cells = Child(s.gameObject, "grid", true);
        s.grid = new GameObject[81];
        for (int i = 0; i < 81; i++)
        {
            // Cells are named in row-major order, for example i=10 gives r2c2. Each cell is a Text
            // with a Button child.
            s.grid[i] = Child(cells, "r" + (i / 9 + 1) + "c" + (i % 9 + 1), true, typeof(Text));
            Child(s.grid[i], "button", true, typeof(Button));
        }
        // The easy, medium and hard levels get 45, 36 and 28 givens. Seeds 0, 10 and 20 give each
        // level its own ten puzzles, which do not overlap because p runs from 0 to 9.
        s.gameeasy = Puzzles(45, 0, out s.gamesoleasy);
        s.gamemedium = Puzzles(36, 10, out s.gamesolmedium);
        s.gamehard = Puzzles(28, 20, out s.gamesolhard);
        s.blue = new Color(0, 0, 1);
        s.green = Color.green;
        Fill(s);
    }

    // Ten puzzles with that many givens: one valid solved grid with its digits relabelled, its cells emptied
    // in a random order, each kept empty only while the puzzle still has exactly one solution.
    static string[] Puzzles(int givens, int seed, out string[] solutions)
    {
        string[] puzzles = new string[10];
        solutions = new string[10];
        for (int p = 0; p < 10; p++)
        {
            // Seeded per puzzle, so puzzle p comes out the same on every build of the scene.
            System.Random random = new System.Random(seed + p);
            int[] digits = Enumerable.Range(1, 9).OrderBy(d => random.Next()).ToArray();
            // The base pattern is (3r + r/3 + c) % 9 for row r and column c. Row 0 starts at label
            // 0, row 1 at 3, row 2 at 6 and row 3 at 1, so every row, column and box holds each
            // label once; digits then relabels them.
            int[] solved = Enumerable.Range(0, 81).Select(i => digits[(i / 9 * 3 + i / 27 + i % 9) % 9]).ToArray();
            int[] puzzle = (int[])solved.Clone();
            int shown = 81;
            // Every cell is tried once, in random order. If the loop ends before shown reaches
            // givens, the puzzle keeps more givens than asked, because further removals would have
            // broken uniqueness.
            foreach (int i in Enumerable.Range(0, 81).OrderBy(i => random.Next()).ToArray())
            {
                if (shown == givens)
                {
                    break;
                }
                puzzle[i] = 0;
                // A removal is kept only while the puzzle still has one solution; otherwise the
                // digit is put back.
                if (Solutions(puzzle) == 1)
                {
                    shown--;
                }
                else
                {
                    puzzle[i] = solved[i];
                }
            }
            // Both are stored as 81 comma-separated digits, with 0 for an empty cell.
            solutions[p] = string.Join(",", solved);
            puzzles[p] = string.Join(",", puzzle);
        }
        return puzzles;
    }

    // How many solutions the grid has, counting no further than two; the empty cell with the fewest digits left goes first.
    static int Solutions(int[] grid)
    {
        int cell = -1;
        int options = 0;
        // Starting at 10, above any possible count of 0 to 9, guarantees that the first empty cell
        // is taken. A cell with 0 digits left is chosen at once and makes the branch count 0.
        int fewest = 10;
        for (int i = 0; i < 81; i++)
        {
            if (grid[i] != 0)
            {
                continue;
            }
            int used = 0;
            for (int k = 0; k < 9; k++)
            {
                // Bit d is set when digit d is in the cell's row, column or 3x3 box. Empty cells
                // set bit 0, which the 0x3FE mask (bits 1 to 9) ignores below.
                used |= 1 << grid[i / 9 * 9 + k] | 1 << grid[k * 9 + i % 9] | 1 << grid[(i / 27 * 3 + k / 3) * 9 + i % 9 / 3 * 3 + k % 3];
            }
            int left = BitOperations.PopCount((uint)~used & 0x3FE);
            if (left < fewest)
            {
                cell = i;
                // Keeps ~used, so a set bit d means digit d is still free for this cell.
                options = ~used;
                fewest = left;
            }
        }
        if (cell < 0)
        {
            // No empty cell is left, so the grid is complete and counts as one solution.
            return 1;
        }
        int count = 0;
        // The search stops once two solutions are found, since only "exactly one" matters. The
        // cell is reset after each try, so the caller's array comes back unchanged.
        for (int d = 1; d <= 9 && count < 2; d++)
        {
            if ((options >> d & 1) != 0)
            {
                grid[cell] = d;
                count += Solutions(grid);
                grid[cell] = 0;
            }
        }
        return count;
    }

    static void BonusStage()
    {
        BonusStage s = Script<BonusStage>("BonusStage");
        s.specialcloud = Prefab("specialcloud", typeof(Image));
        s.specialcloud2 = Prefab("specialcloud2", typeof(Image));
        s.specialcloudpanel = Child(s.gameObject, "specialcloudpanel", true);
        Fill(s);
    }

    static T Script<T>(string scene) where T : MonoBehaviour
    {
        // Reset so that this scene's prefabs do not go into the previous scene's holder.
        prefabs = null;
        GameObject root = new GameObject(scene);
        root.AddComponent<AudioSource>();
        return root.AddComponent<T>();
    }

    // Prefabs wait, active, in an inactive holder outside the screen; Instantiate's copies are active.
    static GameObject Prefab(string name, params Type[] components)
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("prefabs");
            prefabs.SetActive(false);
        }
        return Child(prefabs, name, true, components);
    }

    static GameObject Child(GameObject parent, string name, bool active, params Type[] components)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        foreach (Type t in components)
        {
            child.AddComponent(t);
        }
        return child;
    }

    static void Children(GameObject parent, Type component, params string[] names)
    {
        foreach (string name in names)
        {
            Child(parent, name, true, component);
        }
    }

    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    static Text Text(MonoBehaviour s, string field)
    {
        // The field is looked up by its name and cast to Text.
        return (Text)s.GetType().GetField(field).GetValue(s);
    }

    static void Fill(MonoBehaviour s)
    {
        foreach (FieldInfo f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Fields the builder already set are kept, which is why builders assign values before
            // calling Fill.
            if (f.GetValue(s) != null)
            {
                continue;
            }
            if (t == typeof(GameObject))
            {
                f.SetValue(s, Child(s.gameObject, f.Name, false));
            }
            else if (typeof(Component).IsAssignableFrom(t))
            {
                // Any Component field gets its own active child holding a new component of the
                // field's exact type.
                f.SetValue(s, Child(s.gameObject, f.Name, true).AddComponent(t));
            }
            else if (t == typeof(Sprite) || t == typeof(AudioClip))
            {
                // Sprite and AudioClip are created blank through their parameterless constructors.
                // Fields of any other type, such as strings, numbers, colours or arrays, are left
                // as they are.
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
                asset.name = f.Name;
                f.SetValue(s, asset);
            }
        }
    }
}
