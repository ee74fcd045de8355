/*
 * Checks how the viewer's settings object handles config.cfg in the Persistent folder. It covers
 * the defaults written on first start, hand-edited values kept on the next start, mail texts with
 * the date, the offline counter, deleting the config, and the settings object outliving scene
 * loads. A restart is PlayerLoop.Reset on the same root followed by Scenes.Start, so the second
 * start reads the file the first one wrote.
 */
using System;
using System.ComponentModel;
using System.IO;
using SharpConfig;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ViewerSettingsTests
{
    [Fact]
    public void First_start_writes_defaults_and_keeps_values_set_by_hand()
    {
        string root = Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        string file = Path.Combine(root, "Persistent", "config.cfg");
        var cfg = Configuration.LoadFromFile(file);
        Assert.Equal("French", cfg["Language"]["language"].StringValue);
        Assert.Equal(180f, cfg["Screensaver"]["screensaverDelay"].FloatValue);
        Assert.Equal(8, cfg["Graphics"]["aa"].IntValue);
        Assert.True(cfg["Others"]["checkUpdates"].BoolValue);
        // Screenshot size comes from the same defaults and is exposed as a static.
        Assert.Equal(1080, S_ZENRILIO_IVR_CFG.screenshotHeight);

        cfg["Language"]["language"].StringValue = "English";
        // An empty value is written on purpose; after the restart it reads back as the default
        // 1920, so empty counts as missing.
        cfg["Screenshot"]["screenshotWidth"].StringValue = "";
        cfg.SaveToFile(file);
        PlayerLoop.Reset(root);
        Scenes.Start("viewer");
        PlayerLoop.Advance(0.1f);
        // The hand-set English survives the restart rather than being overwritten by defaults.
        Assert.Equal("English", S_ZENRILIO_IVR_CFG.language);
        Assert.Equal(1920, S_ZENRILIO_IVR_CFG.screenshotWidth);

        S_ZENRILIO_IVR_CFG.cfg["Screensaver"]["screensaverType"].StringValue = "Video";
        // Editing the loaded configuration and saving also refreshes the statics and writes the
        // value as "key = value" text.
        S_ZENRILIO_IVR_CFG.SaveConfig();
        Assert.Equal("Video", S_ZENRILIO_IVR_CFG.screensaverType);
        Assert.Contains("screensaverType = Video", File.ReadAllText(file));
    }

    [Fact]
    public void Mail_texts_get_the_date_and_offline_counter_lives_in_player_prefs()
    {
        Engine.Fresh("viewer");
        // The quality level saved at 1 s copies the config's "$date" texts back; the next pass at 1.5 s replaces them again.
        PlayerLoop.Advance(1.6f);
        // The date is formatted as day/month/year to match the mail texts.
        string today = DateTime.Now.ToString("dd/MM/yyyy");
        Assert.Equal("Photos de votre visite virtuelle du " + today, S_ZENRILIO_IVR_STATICS._DEFAULT_PHOTO_MAIL_SUBJECT);
        Assert.Contains("Suite à votre visite virtuelle " + today + ", veuillez", S_ZENRILIO_IVR_STATICS._DEFAULT_PHOTO_MAIL_BODY);
        Assert.StartsWith("Madame, Monsieur.\n\n", S_ZENRILIO_IVR_STATICS._DEFAULT_PHOTO_MAIL_BODY);

        // Each change is followed by 0.6 s of frames before the count is read.
        S_ZENRILIO_IVR_STATICS.offlineModeCountPlusOne();
        PlayerLoop.Advance(0.6f);
        S_ZENRILIO_IVR_STATICS.offlineModeCountPlusOne();
        PlayerLoop.Advance(0.6f);
        Assert.Equal(2, S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE_CURRENT);
        S_ZENRILIO_IVR_STATICS.offlineModeCountReset();
        PlayerLoop.Advance(0.6f);
        Assert.Equal(0, S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE_CURRENT);
    }

    [Fact]
    public void Delete_config_empties_the_folder_and_the_restart_fails_here()
    {
        string root = Engine.Fresh("viewer");
        PlayerLoop.Advance(0.1f);
        var persistent = Path.Combine(root, "Persistent");
        // An extra file shows that the delete empties the whole folder, not just config.cfg.
        File.WriteAllText(Path.Combine(persistent, "other.txt"), "x");
        // The restart step after deleting throws in this host, yet the folder is already empty, so
        // the delete runs before it.
        Assert.Throws<Win32Exception>(() => Engine.Find<S_ZENRILIO_IVR_CFG>("S_ZENRILIO_IVR_CFG").deleteConfig());
        Assert.Empty(Directory.GetFileSystemEntries(persistent));
    }

    [Fact]
    public void Settings_object_survives_scene_loads_and_is_brought_back_when_missing()
    {
        Engine.Fresh();
        // The viewer is registered under the name the checker loads.
        SceneManager.RegisterScene("Instant-VR", Scenes.Viewer);
        SceneManager.RegisterScene("other", () => new GameObject("Check").AddComponent<S_ZENRILIO_IVR_CHECK_IF_CFG_IS_LOADED>());
        // The first load finds no settings object, so the checker brings in the viewer scene and
        // its Menu appears.
        SceneManager.LoadScene("other");
        PlayerLoop.Advance(0.1f);
        Assert.NotNull(GameObject.Find("Menu"));
        // The second load drops the viewer's Menu, but the settings object outlives scene loads,
        // so the checker does not load the viewer again.
        SceneManager.LoadScene("other");
        PlayerLoop.Advance(0.1f);
        Assert.Null(GameObject.Find("Menu"));
        Assert.NotNull(GameObject.Find("S_ZENRILIO_IVR_CFG"));
    }
}
