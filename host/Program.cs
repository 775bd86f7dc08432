/*
 * Reads commands one line at a time from standard input until it ends, and turns each one into
 * what the game's own handlers would receive: a button press, a language toggle, a carousel drag,
 * a start tap, a ball contact, a network, focus or pause change, or a wait in game time. Every
 * command reaches its component through Scene.components, which Scene.Build fills, so Build has to
 * run before the first Execute. Refusals and the board and show reports go to the given writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Starts the game: builds the scene, then runs it at 60 frames a second of game time, driven by one
    /// command a line from standard input, as a player and a device would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Both cultures are set so that parsing and printing use '.' for decimals on any
            // machine. The default covers threads made later, and CurrentCulture covers the thread
            // already running.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scene.Build();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines are skipped because an empty line splits into no words, and words[0]
                // would then throw.
                if (line.Trim().Length > 0) Execute(line.Trim(), Console.Out);
            }
        }

        public static void Execute(string line, TextWriter output)
        {
            // Any words after the second are ignored. For example, "wait 0.5 x" gives the argument
            // "0.5".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "wait":
                    // A malformed number throws FormatException. Nothing here catches it, so it
                    // ends the loop in Main.
                    EngineLoop.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(arg, output);
                    break;
                case "toggle":
                    Toggle(arg, output);
                    break;
                case "drag":
                    Drag(float.Parse(arg, CultureInfo.InvariantCulture), output);
                    break;
                // This goes straight to the pointer-down handler, with no Pressable or TakesInput
                // check.
                case "tap":
                    ((StartClickBtn)Scene.components["StartClickBtn"]).OnPointerDown(new PointerEventData());
                    break;
                case "hit":
                    Hit(int.Parse(arg), output);
                    break;
                case "board":
                    Board(output);
                    break;
                case "show":
                    Show(output);
                    break;
                case "net":
                    // Any argument other than "off", including none, makes the network reachable
                    // over LAN.
                    Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "focus":
                    EngineLoop.SendToAll("OnApplicationFocus", true);
                    break;
                case "pause":
                    // For "pause on", focus is lost before the pause starts. For any other
                    // argument, the pause ends before focus returns.
                    bool on = arg == "on";
                    EngineLoop.SendToAll(on ? "OnApplicationFocus" : "OnApplicationPause", false);
                    EngineLoop.SendToAll(on ? "OnApplicationPause" : "OnApplicationFocus", true);
                    break;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
        }

        /// <summary>Presses a button as a player can: shown, enabled, interactable, on a screen that takes input.</summary>
        private static void Click(string target, TextWriter output)
        {
            // The target takes the form "Owner.field". Owner is a type name in Scene.components,
            // and field is a public field of it. An unknown owner, the wrong number of parts, a
            // missing field or a field that is not a Button all give "no button".
            string[] parts = target.Split('.');
            Component owner;
            FieldInfo field = Scene.components.TryGetValue(parts[0], out owner) && parts.Length == 2 ? owner.GetType().GetField(parts[1]) : null;
            Button button = field == null ? null : field.GetValue(owner) as Button;
            if (button == null) output.WriteLine("no button " + target);
            else if (!Pressable(button)) output.WriteLine("not clickable: " + target);
            else button.onClick.Invoke();
        }

        private static bool Pressable(Selectable control)
        {
            // All three must hold. enabled is the component's own flag, interactable is the
            // Selectable's flag, and TakesInput checks the screens the control sits in.
            return control.enabled && control.interactable && TakesInput(control);
        }

        /// <summary>Shown, and on no screen that blocks input.</summary>
        private static bool TakesInput(Component control)
        {
            if (!control.gameObject.activeInHierarchy) return false;
            // This walks from the control up to the root. Any CanvasGroup on the way that is not
            // interactable or does not block raycasts refuses input. Alpha is not checked, so a
            // faded screen that still takes input passes. Scene.Build leaves only BeginUI open at
            // the start.
            for (Transform t = control.transform; t != null; t = t.parent)
            {
                CanvasGroup cg = t.GetComponent<CanvasGroup>();
                if (cg != null && (!cg.interactable || !cg.blocksRaycasts)) return false;
            }
            return true;
        }

        /// <summary>Turns on the language item of that language; its toggle group turns the others off.</summary>
        private static void Toggle(string language, TextWriter output)
        {
            LanguageItemCtrl[] items = Scene.components["LanguageCtrl"].GetComponentsInChildren<LanguageItemCtrl>();
            // The match is an exact, case-sensitive comparison with the enum name that ToString
            // gives.
            LanguageItemCtrl chosen = items.FirstOrDefault(i => i.language.ToString() == language);
            if (chosen == null) output.WriteLine("no language " + language);
            else if (!Pressable(chosen.toggle)) output.WriteLine("not clickable: " + language);
            else chosen.toggle.isOn = true;
        }

        /// <summary>Drags the ball-skin carousel by that distance over ten frames, then lets go, as the scene's drag events do.</summary>
        private static void Drag(float distance, TextWriter output)
        {
            BallSkinUI skins = (BallSkinUI)Scene.components["BallSkinUI"];
            if (!TakesInput(skins))
            {
                output.WriteLine("not draggable: BallSkinUI");
                return;
            }
            // Each step moves the panel first, so Drog sees the new position. For example,
            // distance 500 moves 50 per frame for ten frames.
            skins.BeginDrog();
            for (int i = 0; i < 10; i++)
            {
                skins.gridLayoutPanel.transform.localPosition += new Vector3(distance / 10, 0);
                skins.Drog();
                EngineLoop.RunFrames(1);
            }
            skins.EndDrog();
        }

        /// <summary>Every ball in play touches board object i, as the physics engine would report it.</summary>
        private static void Hit(int index, TextWriter output)
        {
            // Indices follow the current GenerateBall.gameObj. A broken block is removed from that
            // list, so the indices after it shift down by one.
            if (index < 0 || index >= GenerateBall.gameObj.Count)
            {
                output.WriteLine("no board object " + index);
                return;
            }
            GameObject target = GenerateBall.gameObj[index];
            foreach (Ball ball in Ball.Balls.ToArray())
            {
                // Only fired balls on ballLayer touch the board. The Contains check is repeated on
                // each pass because an earlier ball's contact can break the target, and
                // Block.ReduceScore then removes it from gameObj.
                if (ball.getMyLayer() != LayerCtrl.Instance.ballLayer || !GenerateBall.gameObj.Contains(target)) continue;
                // The contact normal points up when the ball is level with or above the target,
                // and down otherwise.
                EngineLoop.Contact(ball.gameObject, target, ball.transform.position.y >= target.transform.position.y ? Vector2.up : Vector2.down);
            }
        }

        private static void Board(TextWriter output)
        {
            for (int i = 0; i < GenerateBall.gameObj.Count; i++)
            {
                GameObject go = GenerateBall.gameObj[i];
                Block block = go.GetComponent<Block>();
                string kind = block == null ? "prop" : block.type.ToString();
                // Each line starts with the index that hit takes. Objects without a Block print as
                // "prop" and have no count.
                output.WriteLine(i + " " + kind + (block == null ? "" : " " + block.getCount()) + " at " + go.transform.position);
            }
            // These are blocks broken but not yet faded, and boxes broken but not yet paid.
            foreach (Block dying in Block.dieBlock.Concat(Block.dieBoxList))
                output.WriteLine("broken " + dying.type + " at " + dying.transform.position);
            foreach (Ball ball in Ball.Balls)
                output.WriteLine("ball " + LayerName(ball.getMyLayer()) + " at " + ball.transform.position);
        }

        private static string LayerName(int layer)
        {
            // The layer number is looked up against LayerCtrl's public int fields. If two fields
            // hold the same value, the first one that GetFields returns names it. With no match,
            // the number itself is printed.
            FieldInfo f = typeof(LayerCtrl).GetFields().FirstOrDefault(x => x.FieldType == typeof(int) && (int)x.GetValue(LayerCtrl.Instance) == layer);
            return f == null ? layer.ToString() : f.Name;
        }

        private static void Show(TextWriter output)
        {
            // GameUI is printed first whatever its alpha. After it come the screens more than half
            // faded in, so a screen mid-fade counts by which side of 0.5 it is on.
            foreach (Component screen in Scene.screens.Where(s => s.GetComponent<CanvasGroup>().alpha > 0.5f).Prepend(Scene.components["GameUI"]))
            {
                IEnumerable<string> texts = screen.GetComponentsInChildren<Text>()
                    .Where(t => t.gameObject.activeInHierarchy && t.enabled && t.color.a > 0.01f && t.text.Length > 0)
                    .Select(t => t.name + "=" + t.text);
                output.WriteLine(screen.GetType().Name + ": " + string.Join(", ", texts));
            }
            GameUI gameUI = GameUI.Instance;
            if (gameUI.reloadImg.enabled) output.WriteLine("reload ring " + gameUI.reloadImg.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
            // Scene.Build gives the danger line a CanvasGroup at alpha 0, so any alpha above 0
            // means it is showing.
            if (gameUI.deadLine.GetComponent<CanvasGroup>().alpha > 0) output.WriteLine("danger line");
            PlayerData data = PlayerData.Instance;
            output.WriteLine("score " + gameUI.score.Value + " best " + PlayerData.GetTurboScore() + " diamonds " + data.diamond.Value);
            output.WriteLine("skins " + string.Join(",", PlayerData.GetHasBallSkin()) + " current " + PlayerData.GetCurBallSkin());
            output.WriteLine("music " + data.musicTrigger.Value + " vibration " + data.vibratorTrigger.Value + " theme " + data.gameSkin.Value
                + " language " + data.CurrentLanguage.Value + " noAds " + data.noAds.Value + " vip " + data.hasVip.Value);
        }
    }
}
