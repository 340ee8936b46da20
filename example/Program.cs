/*
 * Runs the built scene as a text loop. SceneHost is handed the command-line arguments and builds
 * the scene through MainScene.Build. Each input line then becomes a click, a wait or a listing,
 * which Look produces by walking every root depth-first and printing one line for each active
 * object that shows something.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameResources.Scripts.Unit.Visitor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does Unity's part: loads the scene, then reads commands, one a line: click NAME, wait
    /// SECONDS, look, quit. Takes -screen-width W -screen-height H as Unity's player does.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            SceneHost.Configure(args);
            SceneHost.Load(MainScene.Build);
            string line;
            // The loop ends at end of input, when ReadLine gives null, or on quit.
            while ((line = Console.ReadLine()) != null)
            {
                // Splitting into at most two parts keeps the rest of the line as one argument.
                // "wait 1.5" gives ["wait", "1.5"], while a bare "click" has length 1 and falls
                // through to the help line.
                var words = line.Trim().Split(' ', 2);
                Console.WriteLine("> " + line.Trim());
                switch (words[0])
                {
                    case "click" when words.Length == 2:
                        SceneHost.Click(words[1]);
                        break;
                    case "wait" when words.Length == 2:
                        // Invariant culture makes "1.5" parse the same under any locale. A
                        // non-number throws FormatException out of Main.
                        SceneHost.Wait(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "look":
                        Console.Write(Look());
                        break;
                    case "quit":
                        return;
                    case "":
                        break;
                    default:
                        Console.WriteLine("commands: click NAME, wait SECONDS, look, quit");
                        break;
                }
            }
        }

        /// <summary>
        /// What the screen shows: each active object that shows something, by its path.
        /// </summary>
        public static string Look()
        {
            var lines = new List<string>();
            foreach (var root in SceneHost.Roots)
            {
                Describe(root, "", lines);
            }
            // Every line, the last included, ends with a newline; an empty scene gives "".
            return string.Join("", lines.Select(l => l + "\n"));
        }

        private static void Describe(GameObject gameObject, string path, List<string> lines)
        {
            // Every descendant of an inactive object is inactive in the hierarchy too, so
            // returning here skips the whole subtree.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            // Paths build up as slash-joined names, such as Canvas/GamePanel/BossButton.
            path += gameObject.name;
            var shown = new List<string>();
            foreach (var component in gameObject.GetComponents<Component>())
            {
                switch (component)
                {
                    case Text text when text.enabled && text.text.Length > 0:
                        shown.Add("text \"" + text.text + "\"");
                        break;
                    case Image image when image.enabled && image.sprite != null:
                        shown.Add("image " + image.sprite.name);
                        break;
                    case Button button:
                        // The Image read here is present on any button made through
                        // MainScene.Listen.
                        shown.Add(button.interactable && gameObject.GetComponent<Image>().raycastTarget ? "button" : "button (not tappable)");
                        break;
                    case SpriteRenderer sprite when sprite.enabled && sprite.sprite != null:
                        shown.Add("sprite " + sprite.sprite.name);
                        break;
                    case Visitor visitor when visitor.Character != null:
                        shown.Add("character " + visitor.Character.Name + (visitor.Appearance.GetBool("Disappear") ? " (gone)" : ""));
                        break;
                    case SkeletonPlayer skeleton:
                        // Only tracks 0 and 1 are read. A finished non-looping entry stays
                        // current, so it is still listed, marked "(ended)".
                        var entries = new[] {0, 1}.Select(skeleton.AnimationState.GetCurrent).Where(e => e != null);
                        shown.AddRange(entries.Select(e => "animation " + e.Animation.Name + (!e.Loop && e.TrackTime >= e.Animation.Duration ? " (ended)" : "")));
                        break;
                    case SimpleHealthBar healthBar:
                        // Math.Round rounds halves to even, so a Fill of 0.125 shows as 12%.
                        shown.Add("anger bar " + Math.Round(healthBar.Fill * 100) + "%");
                        break;
                    case AudioSource audio when audio.isPlaying:
                        shown.Add("playing " + audio.clip?.name);
                        break;
                    case Animator animator when animator.Playing.Any():
                        shown.Add("animating " + string.Join(", ", animator.Playing));
                        break;
                }
            }
            if (shown.Count > 0)
            {
                lines.Add(path + ": " + string.Join(", ", shown));
            }
            for (var i = 0; i < gameObject.transform.childCount; i++)
            {
                Describe(gameObject.transform.GetChild(i).gameObject, path + "/", lines);
            }
        }
    }
}
