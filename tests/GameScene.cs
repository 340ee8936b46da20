using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using GameResources.Scripts.Game;
using GameResources.Scripts.Unit.Visitor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The example's scene loaded as the program loads it, with its saves in a folder of its own.
    /// The engine's and the game's static state is shared, so tests run one at a time.
    /// </summary>
    public sealed class GameScene : IDisposable
    {
        public readonly string SaveFile;
        private readonly StringWriter _log = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        public GameScene(string save = null, string culture = "en-US", int seed = 1)
        {
            var folder = Directory.CreateTempSubdirectory("game-tests").FullName;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            SaveFile = Path.Combine(folder, "gamesave.save");
            if (save != null)
            {
                File.WriteAllText(SaveFile, save);
            }
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            foreach (var field in typeof(GameManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
            Console.SetOut(_log);
            UnityEngine.Random.InitState(seed);
            SceneHost.Load(MainScene.Build);
        }

        public const string Returning = "{\"Score\":50,\"IsFirstLaunch\":false}";

        /// <summary>
        /// What Debug.Log and the platform printed.
        /// </summary>
        public string Log => _log.ToString();

        public static T Get<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// The object at a path such as "Canvas/GamePanel/GameScore", inactive ones too.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var found = SceneHost.Roots.First(o => o.name == names[0]);
            foreach (var name in names.Skip(1))
            {
                found = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).First(o => o.name == name);
            }
            return found;
        }

        public static Visitor Visitor(int id)
        {
            return Find("Canvas/Bar/VisitorsPanel/Visitor" + id).GetComponent<Visitor>();
        }

        public static string Text(string path)
        {
            return Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        public static float Anger => Find("Canvas/GamePanel/AngerBar").GetComponent<SimpleHealthBar>().Fill;

        public static int Score => Get<GameResources.Scripts.Game.Score.PlayerScore>().GetCurrentScore();

        public void Wait(double seconds)
        {
            SceneHost.Wait(seconds);
        }

        public void Click(string name)
        {
            Assert.True(SceneHost.Click(name), name + " was not hit");
        }

        /// <summary>
        /// Past the splash, then Play.
        /// </summary>
        public void Play()
        {
            Wait(4.1);
            Click("Play");
        }

        /// <summary>
        /// Whether the visitor shows a quote in its PositiveArea or NegativeArea.
        /// </summary>
        public static bool Says(int id, string area)
        {
            var shown = Find("Canvas/Bar/VisitorsPanel/Visitor" + id + "/" + area);
            return shown.activeSelf && shown.GetComponentInChildren<SpriteRenderer>().sprite != null;
        }

        /// <summary>
        /// Waits for a visitor to show a quote of the kind and returns its id.
        /// </summary>
        public int WaitForQuote(string area = "NegativeArea")
        {
            for (var frames = 0; frames < 1200; frames++)
            {
                var id = Enumerable.Range(1, 4).FirstOrDefault(i => Says(i, area));
                if (id > 0)
                {
                    return id;
                }
                SceneHost.Frame();
            }
            throw new TimeoutException("no visitor said a quote");
        }

        /// <summary>
        /// Hits grumblers until the score reaches at least the given value.
        /// </summary>
        public void HitGrumblers(int score)
        {
            while (Score < score)
            {
                Click("Visitor" + WaitForQuote());
                Wait(1.2);
            }
        }

        /// <summary>
        /// Scores up to the first boss and hits it to death; its dance starts soon after.
        /// </summary>
        public void DefeatBoss()
        {
            HitGrumblers(500);
            Wait(2.5);
            for (var hit = 0; hit < 3; hit++)
            {
                Click("BossButton");
                Wait(1.2);
            }
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            SceneHost.Unload();
            Directory.Delete(Path.GetDirectoryName(SaveFile), true);
            Assert.DoesNotContain("Error: ", Log);
        }
    }
}
