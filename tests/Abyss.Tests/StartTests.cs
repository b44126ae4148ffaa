/*
 * Launches the built Abyss.exe under mono as a separate process and checks what it prints. Play
 * gives each run its own config folder through XDG_CONFIG_HOME and can copy the repo's settings
 * into it. It merges stdout and stderr into one Screen and types the answers at once. It sends the
 * keys only after "EXIT" shows up, and then closes stdin. Each test then matches the collected
 * text against the expected menu, failure, prompt, debug or caption output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Abyss.Tests
{
    /// <summary>The built game run with mono from the repo root, as a user starts it.</summary>
    public class StartTests
    {
        /// <summary>
        /// Starts the game with its settings under a fresh XDG_CONFIG_HOME, types the answers at
        /// once and the keys once the menu shows, then ends the input.
        /// </summary>
        private static string Play(string args, bool withSettings, string answers, params string[] keys)
        {
            // A new folder per run keeps settings from earlier runs out of this one.
            string config = Path.Combine(Path.GetTempPath(), "abyss-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(config, "Abyss"));
            if (withSettings)
                File.Copy(Path.Combine(World.Root, "config.xml"), Path.Combine(config, "Abyss", "config.xml"));
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Abyss.exe") + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = World.Root
            };
            // The game looks for its settings under this folder, in the Abyss subfolder made
            // above.
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            Screen screen = new Screen();
            using (Process game = Process.Start(info))
            {
                // Null Data marks the end of a stream and is not written.
                game.OutputDataReceived += (sender, e) => { if (e.Data != null) screen.WriteLine(e.Data); };
                game.ErrorDataReceived += (sender, e) => { if (e.Data != null) screen.WriteLine(e.Data); };
                game.BeginOutputReadLine();
                game.BeginErrorReadLine();
                // Answers go in before anything is read back, so they feed the game's startup
                // prompts.
                game.StandardInput.Write(answers);
                game.StandardInput.Flush();
                Stopwatch clock = Stopwatch.StartNew();
                // "EXIT" is the last menu item, so its text means the menu is up; the loop also
                // stops when the game exits or after 20 seconds.
                while (!screen.ToString().Contains("EXIT") && !game.HasExited && clock.ElapsedMilliseconds < 20000)
                    System.Threading.Thread.Sleep(10);
                // A game that has already quit gets no keys.
                if (!game.HasExited)
                {
                    foreach (string key in keys) game.StandardInput.WriteLine(key);
                    // Closing stdin ends the input the game reads its keys from.
                    game.StandardInput.Close();
                }
                Assert.True(game.WaitForExit(20000));
                // The call with no timeout also waits until the async output handlers are done, so
                // Screen is complete when it is returned.
                game.WaitForExit();
            }
            return screen.ToString();
        }

        [Fact]
        public void SettingsStartShowsTheMenuAndExitEndsTheGame()
        {
            Stopwatch clock = Stopwatch.StartNew();
            string screen = Play("", true, "", "UpKey", "Return");

            // Takes more than 1.4 seconds from launch to exit because of the loading screen.
            Assert.True(clock.ElapsedMilliseconds > 1400, "the loading screen fades for about 1.5 s");
            foreach (string item in new[] { "START GAME", "INTRODUCTIONS", "CREDITS", "EXIT", "Game Version: 1.0.1" })
                Assert.Contains(item, screen);
            // "STATUS:" must not appear, so the run never entered play.
            Assert.DoesNotContain("STATUS:", screen);
        }

        [Fact]
        public void StartWithoutSettingsFileFails()
        {
            // Without config.xml the game fails with FileNotFoundException before the menu is
            // shown.
            string screen = Play("", false, "");

            Assert.Contains("FileNotFoundException", screen);
            Assert.DoesNotContain("START GAME", screen);
        }

        [Fact]
        public void DeveloperStartAsksForDriverAndResolution()
        {
            // With -dev, the answers 6 and 2 reach the menu.
            Assert.Contains("START GAME", Play("-dev", false, "6\n2\n", "UpKey", "Return"));

            // Each of these answer sets stops at the driver question and never reaches the menu.
            foreach (string answers in new[] { "7\n", "6\n9\n" })
            {
                string screen = Play("-dev", false, answers);
                Assert.Contains("Please select the driver", screen);
                Assert.DoesNotContain("START GAME", screen);
            }
        }

        [Fact]
        public void DebugLevelPrintsMessagesUpToIt()
        {
            // The keys start level 1, leave it with Escape and then quit from the menu.
            string screen = Play("-d 2", true, "", "Return", "EscapeKey", "UpKey", "Return");

            Assert.Contains("Debug (lvl 2): Map: Name is Level 1", screen);
            Assert.Contains("Debug (lvl 2): Enemy-Base-Station was created at 0,130,0", screen);
            // Messages above level 2 are not printed.
            Assert.DoesNotContain("Debug (lvl 3)", screen);
        }

        [Fact]
        public void WindowCaptionShowsFps()
        {
            // The FPS caption has to show up in the output as digits after "FPS:".
            Assert.Matches("ABYSS - FPS: [0-9]+", Play("", true, "", "UpKey", "Return"));
        }
    }
}
