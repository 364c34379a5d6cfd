// Shared fixture: each test starts from clean static state in its own data folder, with the console
// captured so an exception the engine caught and printed fails the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using LanmeZa;
using ObroVik;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using WordSandwich.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    protected readonly string DataDir = Directory.CreateTempSubdirectory("wordgame-test-").FullName;
    /// <summary>Set by a test whose path is meant to log a caught exception.</summary>
    protected bool ExceptionsExpected;

    protected GameTest()
    {
        Console.SetOut(log);
        Application.persistentDataPath = DataDir;
        ResetStatics();
    }

    public void Dispose()
    {
        ResetStatics();
        Console.SetOut(console);
        Directory.Delete(DataDir, true);
        var caught = Log.Split('\n').Where(l => l.StartsWith("Exception:")).ToList();
        Assert.True(ExceptionsExpected || caught.Count == 0, "the engine caught: " + string.Join("\n", caught));
    }

    protected string Log => log.ToString();

    /// <summary>What a new process starts with: no objects, no SDK, empty static lists and events.</summary>
    protected static void ResetStatics()
    {
        EngineHost.Reset();
        PsdkHost.Reset();
        ((List<GameObject>)typeof(WindowStack).GetField("_items", Static).GetValue(null)).Clear();
        typeof(TTBehaviour).GetField("initializedReferences", Static).SetValue(null, false);
        typeof(TTCurrencyManager).GetField("OnCurrencyUpdated", Static).SetValue(null, (Action)delegate { });
        typeof(TTScoreManager).GetField("OnScoreUpdated", Static).SetValue(null, (Action)delegate { });
        TTHudManager.PendingRecipeUnlock = null;
    }

    /// <summary>Starts the game scene as the example does and lets the session-start ad close.</summary>
    protected static void StartGame(bool collectBonus = true)
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene(EngineHost.SceneIndex("game"));
        EngineHost.Frame();
        EngineHost.Run(1.5f);
        if (collectBonus)
        {
            Click("DailyBonusDialog/CollectButton");
        }
    }

    /// <summary>A second start on the same device: same data folder, fresh process state.</summary>
    protected static void Restart(bool collectBonus = false)
    {
        ResetStatics();
        StartGame(collectBonus);
    }

    /// <summary>Skips both tutorial popups, as after a first session.</summary>
    protected static void TutorialSeen()
    {
        PlayerPrefs.SetInt("TutorialFirstPopup", 1);
        PlayerPrefs.SetInt("TutorialSecondPopup", 1);
    }

    protected static void Click(string path)
    {
        string result = Commands.Click(path);
        Assert.True(result.StartsWith("clicked"), result);
    }

    protected static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.2f);
    }

    protected static string Text(string path) => Commands.Find<Text>(path).text;
    protected static bool Shown(string path) => Commands.Find<Transform>(path)?.gameObject.activeInHierarchy == true;
    protected static bool Enabled(string path) => Commands.Find<Button>(path).interactable;
    protected static int Coins => int.Parse(Text(TTHudManager.IsMenuMain ? "MenuHud/Coins" : "GameHud/Coins"));

    protected static List<LetterButton> Letters(string line) =>
        Commands.Find<Transform>("GameHud/" + line).GetComponentsInChildren<LetterButton>(true).ToList();

    /// <summary>Opens a level from the menu and lets the run settle.</summary>
    protected static void Open(string level)
    {
        Click("Levels/" + level);
        EngineHost.Run(0.5f);
    }

    /// <summary>Taps blackboard letters into the notepad's empty places, in order, then lets the moves end.</summary>
    protected static void Spell(string word)
    {
        var notepad = Commands.Find<LettersHolder>("GameHud/Notepad");
        for (int i = 0; i < word.Length; i++)
        {
            if (notepad.letterHolders[i].GetComponentInChildren<LetterButton>() != null)
            {
                continue;
            }
            var letter = Letters("Blackboard1").Concat(Letters("Blackboard2")).First(l => l.state == LetterButton.LetterState.Default
                && l.gameObject.activeInHierarchy && l.GetComponent<Button>().interactable && l.optionText.text == word[i].ToString());
            Click(Commands.PathOf(letter.gameObject));
        }
        EngineHost.Run(1.2f);
    }

    /// <summary>Taps every letter in the notepad back to the blackboard.</summary>
    protected static void Unspell()
    {
        foreach (var letter in Letters("Notepad").Where(l => l.state == LetterButton.LetterState.InWord))
        {
            Click(Commands.PathOf(letter.gameObject));
        }
        EngineHost.Run(0.5f);
    }

    /// <summary>Taps a dialog's continue button and lets any ad that follows close.</summary>
    protected static void Continue(string dialog)
    {
        Click(dialog + "/ContinueButton");
        EngineHost.Run(1.5f);
    }

    protected static int EventCount(string name) => PsdkHost.Events.Count(e => e.name == name);

    /// <summary>Log lines that start with the text.</summary>
    protected int LogCount(string start) => Log.Split('\n').Count(l => l.StartsWith(start));

    /// <summary>A zip holding one text file, as a game-level-data bundle.</summary>
    protected static byte[] ZipOf(string name, string content)
    {
        var memory = new MemoryStream();
        using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
        {
            writer.Write(content);
        }
        return memory.ToArray();
    }

    protected static string Plist(string source) =>
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>source</key><string>" + source + "</string></dict></plist>";

    /// <summary>An HTTP server on 127.0.0.1 (a free port unless one is given): path to body, else 404.</summary>
    protected sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Root;

        public Server(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Root = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Serves a gld.json for the store and version, naming a bundle that holds one file.</summary>
        public Server WithBundle(string store, string version, string file, string content)
        {
            Files["/" + store + "/1.0/gld.json"] = Encoding.UTF8.GetBytes("{\"gldVersion\": \"" + version + "\", \"gldBundleLocation\": \"" + Root + "/bundle.zip\"}");
            Files["/bundle.zip"] = ZipOf(file, content);
            return this;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                if (Files.TryGetValue(context.Request.Url.AbsolutePath, out var body))
                    context.Response.OutputStream.Write(body);
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
