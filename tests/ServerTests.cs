/*
 * Runs the game's network paths against the local game server that the Game harness starts and
 * sets as the HTTP proxy. These cover the voice bundle download, its MD5 check, saving and
 * reloading, registration with the paged leaderboard, and server-driven ads. Game.Post lets a test
 * seed the server as other players would, or read what it serves, without going through the proxy.
 * Tests built with new Game() start no server and leave the proxy unset.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// What goes through the game's web server (the stand-in, reached as the game's proxy).
public class ServerTests
{
    [Fact]
    public void NewVoiceBundleIsDownloadedCheckedSavedAndLoadedFromTheFileOnTheNextStart()
    {
        // On the first start the bundle downloads and its voices replace the built-in ones. The
        // intro line and the crash voice come from the bundle, with one police-crash voice. Its
        // MD5, version 1 and the file itself are saved.
        using var game = Game.WithServer();
        game.ToMainMenu();
        Assert.Contains("[sound] VoiceController: line_0_1", game.Output);
        Assert.Equal("line_3_1", VoiceController._instance_._carCrashedVoice[0].name);
        Assert.Single(VoiceController._instance_._policeCrashedVoice);
        // The server's bundle info is ';'-separated, with the MD5 in its second field.
        string md5 = game.Post("ReturnVoiceBundleInfo.php").Split(';')[1];
        Assert.Equal(md5, Game.Data.__voiceBundleMD5);
        Assert.Equal(1, Game.Data.__voiceBundleVersion);
        Assert.True(File.Exists(Path.Combine(game.SaveDir, "VoiceBundle", "bundle")));

        // A second start on the same save folder loads the saved file. The loading panel is up at
        // 1.5 s with no download failure, and by 5 s the bundle's crash voice is in place again.
        game.Start();
        Host.Wait(1.5f);
        Assert.True(Game.Shown("BundleLoadingPanel"));
        Assert.False(VoiceCatcher._instance_._bundleDownloadFailed);
        Host.Wait(3.5f);
        Assert.Equal("line_3_1", VoiceController._instance_._carCrashedVoice[0].name);
    }

    [Fact]
    public void BundleWhoseMd5DoesNotMatchIsRefusedAndTheIntroSaysSo()
    {
        // The server announces the MD5 passed here instead of the bundle's own, and the download
        // is rejected. Nothing is saved, the version stays -1, and the intro shows its download
        // error before the built-in entry voice plays.
        using var game = Game.WithServer("--bundle-md5", "00000000000000000000000000000000");
        game.Start();
        Host.Wait(1.5f);
        Assert.True(VoiceCatcher._instance_._bundleDownloadFailed);
        Assert.Equal("خطا در دریافت محتوا !!".faConvert(), Game.Text("DownloadTxt"));
        Host.Wait(3.5f);
        Assert.Contains("[sound] VoiceController: builtin_gameEnteredVoice", game.Output);
        Assert.False(File.Exists(Path.Combine(game.SaveDir, "VoiceBundle", "bundle")));
        Assert.Equal(-1, Game.Data.__voiceBundleVersion);
    }

    [Fact]
    public void SavedBundleThatCannotBeLoadedIsReportedByTheIntroWhichStillOpensTheMenu()
    {
        using var game = new Game();
        // The first start runs before the file is written, so the save folder and GameController
        // exist to hold the bundle and its info.
        game.Start();
        // A saved bundle whose entry name has no location part, recorded with its own MD5.
        string bundle = Path.Combine(game.SaveDir, "VoiceBundle", "bundle");
        using (var zip = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
            zip.CreateEntry("assets/voices/line.wav");
        // Recording version 1 with the file's own MD5 makes the next start accept the file, so the
        // failure comes from loading, not from the checksum.
        GameController._instance_.SetBundleInfo(1, Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(bundle))));

        // The loading error shows at 1.5 s, and the intro still reaches the menu, scene 1, by 5 s.
        game.Start();
        Host.Wait(1.5f);
        Assert.True(VoiceCatcher._instance_._bundleLoadingFailed);
        Assert.Equal("خطا در بارگذاری محتوا !!".faConvert(), Game.Text("BundleLoadingTxt"));
        Host.Wait(3.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void NewPlayerRegistersSendsTheBestResultAndPagesTheLeaderboard()
    {
        using var game = Game.WithServer();
        // The server is seeded first. Sohrab becomes a taken name, and nine players with scores
        // 5000 to 5008 fill ranks 1 to 9, with Player8 first.
        game.Post("Registration.php", ("Username", "Sohrab"));
        for (int i = 0; i < 9; i++)
        {
            game.Post("Registration.php", ("Username", "Player" + i));
            game.Post("LeaderboardUpdate.php", ("Username", "Player" + i), ("Distance", "500"), ("Score", (5000 + i).ToString()));
        }
        game.ToMainMenu();
        // The result to send is set before the board opens. An unregistered player sees the
        // register panel instead of the board.
        Game.Data.__score = 1234;
        Game.Data.__max_distance = 400;
        game.Do("click MainMenu OnShowLeaderboardMenu");
        Assert.True(Game.Shown("RegisterPanel"));

        // Each name is typed, given a short wait and submitted. Two letters are refused as too
        // short, a taken name is refused, and a free one registers, closes the panel and shows the
        // first page.
        game.Do("set UsernameTxt Text.text ab", "wait 0.1", "click RegisterPanel OnRegister", "wait 0.1");
        Assert.Equal("حداقل از 3 حرف استفاده کنید".faConvert(), Game.Text("RegisterHeaderTxt"));
        game.Do("set UsernameTxt Text.text Sohrab", "wait 0.1", "click RegisterPanel OnRegister", "wait 0.1");
        Assert.Equal("این نام کاربری قبلا ثبت شده است".faConvert(), Game.Text("RegisterHeaderTxt"));
        game.Do("set UsernameTxt Text.text Rostam", "wait 0.1", "click RegisterPanel OnRegister", "wait 0.1");
        Assert.False(Game.Shown("RegisterPanel"));
        Assert.True(Game.Data.__isRegistered);
        Assert.Equal("Player8", Game.Text("Name0"));
        Assert.Equal("1", Game.Text("Rank0"));

        // The own row, rank 10, is the first row of the second page.
        game.Do("click LeaderboardMenu OnNextPage", "wait 0.1");
        Assert.Equal("Rostam", Game.Text("Name0"));
        Assert.Equal("10", Game.Text("Rank0"));
        Assert.Equal("1234", Game.Text("Score0"));
        AssertOnlyFirstRowHighlighted();

        // Past the last page the server answers "overpage": the rows stay and the counter steps back.
        game.Do("click LeaderboardMenu OnNextPage", "wait 0.1");
        Assert.Equal("Rostam", Game.Text("Name0"));

        // Reopened while the own row is still highlighted, the board restores the default colour.
        game.Do("click LeaderboardMenu OnCloseLeaderboard", "click MainMenu OnShowLeaderboardMenu", "wait 0.1");
        Assert.Equal("Player8", Game.Text("Name0"));
        Assert.NotEqual(Color.yellow, Host.FindAny("Name0").GetComponent<Text>().color);
        game.Do("click LeaderboardMenu OnNextPage", "wait 0.1");
        AssertOnlyFirstRowHighlighted();
        // Going back a page returns to the top of the board.
        game.Do("click LeaderboardMenu OnPrevPage", "wait 0.1");
        Assert.Equal("Player8", Game.Text("Name0"));
    }

    /// <summary>
    /// The own row is the only one marked in yellow, so a highlight left on the next row fails this
    /// check.
    /// </summary>
    static void AssertOnlyFirstRowHighlighted()
    {
        Assert.Equal(Color.yellow, Host.FindAny("Name0").GetComponent<Text>().color);
        Assert.NotEqual(Color.yellow, Host.FindAny("Name1").GetComponent<Text>().color);
    }

    [Fact]
    public void AdFrequenciesAndTheOwnAdComeFromTheServerAndAdsPlayByTurns()
    {
        using var game = Game.WithServer();
        game.ToMainMenu();
        // During the intro the own ad video is downloaded into the save folder, and the video ad
        // is ready once the menu is reached.
        string adFile = Path.Combine(game.SaveDir, "JK_Ads", "_ad_vid_.mp4");
        Assert.True(File.Exists(adFile));
        Assert.Equal(AdsController.VideoAdState.ad_ready, AdsController._instance_._videoAdStat);

        // The first press plays the downloaded own ad as a movie and pays nothing, and the ad type
        // moves to ads_tapsell. The second press shows that ad and adds 8000 coins to the 50000.
        game.Do("click MainMenu OnPlayMovieAd", "wait 2.1");
        Assert.Contains("[movie] " + adFile, game.Output);
        Assert.Equal(AdsController.AdsType.ads_tapsell, AdsController._instance_._adType);
        Assert.Equal(50000, Game.Data.__total_coin);

        game.Do("click MainMenu OnPlayMovieAd", "wait 2.1");
        Assert.Contains("[ads] video ad shown", game.Output);
        Assert.Equal(58000, Game.Data.__total_coin);
        Assert.Equal("58000", Game.Text("CoinsValue"));
    }
}
