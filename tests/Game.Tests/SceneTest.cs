/*
 * Base for all game tests. The constructor resets every static that the game and its ad, purchase,
 * social and analytics layers keep, clears PlayerPrefs in a per-process temp file and builds the
 * scene. Test parallelization is disabled because this state is process-wide. Run feeds commands
 * to the host and captures what they print, and Dispose fails the test if the engine loop recorded
 * an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh, as a new process would: no saved state, network on, the scene
    /// the host builds, and the game's static lists empty.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest(string adConfig = null)
        {
            // Invariant culture keeps number formatting in commands and output the same on every
            // machine; a test may change it afterwards.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            EngineLoop.Reset();
            GenerateBall.gameObj.Clear();
            Block.dieBlock.Clear();
            Block.dieBoxList.Clear();
            Block.boxCount = 0;
            GenerateBall.canMove = false;
            GenerateBall.inBoxAnimation = false;
            ShootTriger._boolWait = false;
            BallProjector.canShoot = false;
            OverUI.hasRevive = false;
            PauseUI.invideo = false;
            ChangeMode.mode = 2;
            // Uses reflection to clear non-public statics: MoPubManager fields go to null, the
            // loaded set is emptied, AdMgr properties get new instances, HwAdsCtrl statics go to
            // null and IAPCtrl gets a new Purchaser. No ad load or purchase carries over between
            // tests.
            foreach (FieldInfo f in typeof(MoPubManager).GetFields()) f.SetValue(null, null);
            ((System.Collections.Generic.HashSet<string>)typeof(MoPubAndroid).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            foreach (PropertyInfo p in typeof(AdMgr).GetProperties(BindingFlags.Public | BindingFlags.Static)) p.SetValue(null, Activator.CreateInstance(p.PropertyType));
            foreach (FieldInfo f in typeof(AdMgr).Assembly.GetType("HwAdsCtrl").GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, null);
            typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ZALNERIO.IAPCtrl).GetField("_Purchaser", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Purchaser());
            ((UnityEngine.SocialPlatforms.LocalUser)Social.localUser).authenticated = false;
            GameAnalyticsSDK.Wrapper.GA_Wrapper.events.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // The process id in the file name keeps separate test processes from sharing saved
            // prefs.
            PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json");
            PlayerPrefs.DeleteAll();
            // A null adConfig removes the variable.
            Environment.SetEnvironmentVariable("AD_CONFIG_URL", adConfig);
            Scene.Build();
        }

        protected static T Get<T>() where T : Component
        {
            // Looks components up by type name in the scene map; the lookup fails if no such
            // component was built.
            return (T)Scene.components[typeof(T).Name];
        }

        /// <summary>Runs host commands, one a line, and returns what they print.</summary>
        protected static string Run(params string[] commands)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Game console output goes into the same writer as the host's replies, and the console
            // is restored even if a command throws.
            Console.SetOut(output);
            try
            {
                foreach (string command in commands) Program.Execute(command, output);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            // Reads the exception before Reset clears it, and resets the loop and the variable
            // before asserting, so a failing test still leaves clean state.
            Exception e = EngineLoop.lastException;
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("AD_CONFIG_URL", null);
            Assert.Null(e);
        }
    }
}
