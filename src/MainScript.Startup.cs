public partial class MainScript : UnityEngine.MonoBehaviour
{
    internal sealed partial class StageLoadCoroutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal sealed partial class StageLoadEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Advances the startup coroutine as a resumable state machine. On the first call
            /// `_state` is neither 1 nor 2, so it skips the switch and runs the whole setup below.
            /// That pass ends by yielding a half-second wait under state 2. The next call runs case
            /// 2, which shows the home menu and finishes. Any call after that hits case 1 and
            /// returns false.
            /// </summary>
            public override bool MoveNext()
            {
                // `_state` is the resume point that `Yield` and `YieldDefault` record. The first
                // call arrives with neither value handled here and falls through to the setup code
                // after the switch.
                switch (_state)
                {
                    // State 1 is the finished state set by `YieldDefault(1)`. Returning false
                    // tells Unity the coroutine is over.
                    case 1:
                        return false;
                    // Resumed after the 0.5 second wait yielded at the end of the first pass. By
                    // now the walls, the databases and the gamer record are all set up.
                    case 2:
                        Script.GUIHomeMenu.gameObject.SetActive(true);
                        Script.GUIHomeMenu.MoveIn();
                        Script.GUIHomeSettingsButton.gameObject.SetActive(true);
                        Script.GUIHomeSettingsButton.MoveIn();
                        // The sliders take the volumes stored on `oGamer` during the first pass:
                        // either the `accounts` row values or the defaults when those columns were
                        // NULL or a new row was inserted.
                        Script.UI.SettingsPanel.MusicSlider.value = Script.oGamer.musicVolume;
                        Script.UI.SettingsPanel.SFXSlider.value = Script.oGamer.sfxVolume;
                        Script.bMusicIsOn = true;
                        Script.musicMenuPlay();
                        // Marking state 1 and returning false ends the coroutine here, so no
                        // further frame is waited for.
                        YieldDefault(1);
                        return false;
                }
                // First pass. Fields are reset and the quality level is fixed before anything that
                // reads it, such as the quality branches, the ball looks and the wall material.
                Script.nBallsExited = 0;
                // Every later quality branch follows this value. With 2: `GUIQualityHueSkybox` is
                // left untouched, `antiAliasing` becomes 0, the hard-shadow branch runs (intensity
                // 0.96, Forward path), and `wallMaterials[2]` is used for walls.
                Script.GUIQualityLevel = 2;
                Script.GUIRetinaDisplay = false;
                // Called first with null. It is called again later in this method with the stored
                // locale, but only if that locale differs from `systemLanguage`.
                Script.DICO_Init(null);
                // Builds the shop catalogue by key. Indexer assignment replaces any entry already
                // under the same key, so running this twice leaves one item per key. Unit prices:
                // the solutions packs are 120 per solution at every size (600/5, 1200/10).
                Script.aShopItems["solutionsA"] = new shopItem();
                Script.aShopItems["solutionsA"].type = "solutions";
                Script.aShopItems["solutionsA"].price = 120;
                Script.aShopItems["solutionsA"].quantity = 1;
                Script.aShopItems["solutionsB"] = new shopItem();
                Script.aShopItems["solutionsB"].type = "solutions";
                Script.aShopItems["solutionsB"].price = 600;
                Script.aShopItems["solutionsB"].quantity = 5;
                Script.aShopItems["solutionsC"] = new shopItem();
                Script.aShopItems["solutionsC"].type = "solutions";
                Script.aShopItems["solutionsC"].price = 1200;
                Script.aShopItems["solutionsC"].quantity = 10;
                // `blueberriesA` is priced 0 for 1. The paid packs all work out to 9 per
                // blueberry: 18/2, 180/20, 450/50.
                Script.aShopItems["blueberriesA"] = new shopItem();
                Script.aShopItems["blueberriesA"].type = "blueberries";
                Script.aShopItems["blueberriesA"].price = 0;
                Script.aShopItems["blueberriesA"].quantity = 1;
                Script.aShopItems["blueberriesB"] = new shopItem();
                Script.aShopItems["blueberriesB"].type = "blueberries";
                Script.aShopItems["blueberriesB"].price = 18;
                Script.aShopItems["blueberriesB"].quantity = 2;
                Script.aShopItems["blueberriesC"] = new shopItem();
                Script.aShopItems["blueberriesC"].type = "blueberries";
                Script.aShopItems["blueberriesC"].price = 180;
                Script.aShopItems["blueberriesC"].quantity = 20;
                Script.aShopItems["blueberriesD"] = new shopItem();
                Script.aShopItems["blueberriesD"].type = "blueberries";
                Script.aShopItems["blueberriesD"].price = 450;
                Script.aShopItems["blueberriesD"].quantity = 50;
                // `undosA` is priced 0 for 1. The paid packs differ per unit: 18/4 = 4.5, 180/10 =
                // 18 and 450/20 = 22.5.
                Script.aShopItems["undosA"] = new shopItem();
                Script.aShopItems["undosA"].type = "undos";
                Script.aShopItems["undosA"].price = 0;
                Script.aShopItems["undosA"].quantity = 1;
                Script.aShopItems["undosB"] = new shopItem();
                Script.aShopItems["undosB"].type = "undos";
                Script.aShopItems["undosB"].price = 18;
                Script.aShopItems["undosB"].quantity = 4;
                Script.aShopItems["undosC"] = new shopItem();
                Script.aShopItems["undosC"].type = "undos";
                Script.aShopItems["undosC"].price = 180;
                Script.aShopItems["undosC"].quantity = 10;
                Script.aShopItems["undosD"] = new shopItem();
                Script.aShopItems["undosD"].type = "undos";
                Script.aShopItems["undosD"].price = 450;
                Script.aShopItems["undosD"].quantity = 20;
                Script.aProps = new string[] {"a", "b", "c", "d", "e", "f"};
                // The hue skybox flag is only switched on at level 3 or higher. It is never
                // switched off here, so it keeps whatever value it already had below 3.
                if (Script.GUIQualityLevel >= 3)
                    Script.GUIQualityHueSkybox = true;
                // Levels 0 to 2 turn anti-aliasing off; level 3 and above use 2 samples.
                if (Script.GUIQualityLevel <= 2)
                    UnityEngine.QualitySettings.antiAliasing = 0;
                else
                    UnityEngine.QualitySettings.antiAliasing = 2;
                // The lowest levels (0 and 1) drop the point light and directional shadows and
                // raise directional intensity to 1.9. They also switch the main camera to
                // VertexLit. Every other level gets hard shadows at strength 0.7 and Forward
                // rendering.
                if (Script.GUIQualityLevel <= 1) {
                    Script.LightPoint.gameObject.SetActive(false);
                    Script.LightDirectional.shadows = UnityEngine.LightShadows.None;
                    Script.LightDirectional.intensity = 1.9f;
                    UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().renderingPath = UnityEngine.RenderingPath.VertexLit;
                }
                else {
                    Script.LightDirectional.shadows = UnityEngine.LightShadows.Hard;
                    Script.LightDirectional.intensity = 0.96f;
                    Script.LightDirectional.shadowStrength = 0.7f;
                    UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().renderingPath = UnityEngine.RenderingPath.Forward;
                }
                // `Resources.Load` returns null when no asset exists at that path, which leaves
                // the skybox null. A non-Material asset at the path makes the cast throw and stops
                // the coroutine.
                UnityEngine.RenderSettings.skybox = (UnityEngine.Material) UnityEngine.Resources.Load("themes/garden/skybox/skybox");
                UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().clearFlags = UnityEngine.CameraClearFlags.Skybox;
                UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().depth = 0f;
                UnityEngine.Debug.Log("QUALITY LEVEL : " + Script.GUIQualityLevel);
                // `Count` is a field of the enumerator, so it must be reset before each loop that
                // reuses it. It is reused for the six blueberry hides further down.
                Count = 0;
                for (; Count < Script.aBalls.Length; Count++)
                    Script.aBalls[Count].SetLook();
                // This sets the wall prefab's material before the walls are cloned below, so every
                // instantiated wall starts with it. `wallMaterials` needs at least
                // `GUIQualityLevel` + 1 entries (three at level 2).
                Script.pfbWall.cube.GetComponent<UnityEngine.Renderer>().material = Script.wallMaterials[Script.GUIQualityLevel];
                // A fresh `Gamer` replaces any earlier one. Its id, log, volumes and stocks are
                // filled in further down from `gamer.txt`, the log file and the `accounts` table.
                Script.oGamer = new Gamer();
                Script.oGamer.dateInit = string.Empty;
                Script.oGamer.connectingState = "disconnected";
                Script.oGamer.FBPicture = null;
                // `log` starts as an empty JSON object. It is replaced once the local log file has
                // been read and parsed.
                Script.oGamer.log = new Boomlagoon.JSON.JSONObject();
                Script.GUIStoryPanel.monolithe.SetActive(false);
                Script.GUIStoryPanel.monolitheShip.SetActive(false);
                Script.selector.hide();
                Script.psWeatherFreeze.gameObject.SetActive(false);
                Script.psWeatherSnow.gameObject.SetActive(false);
                Script.psWeatherRain.gameObject.SetActive(false);
                Script.psWeatherSandStorm.gameObject.SetActive(false);
                Script.psWeatherClouds.gameObject.SetActive(false);
                Script.GUIFriendsPanel.gameObject.SetActive(false);
                Script.goParticleTeleportColumnStart.SetActive(false);
                Script.goParticleTeleportColumnEnd.SetActive(false);
                Script.oSwitch.SetActive(false);
                Script.oTeleporter.SetActive(false);
                Script.oExit.SetActive(false);
                // `GetComponent` with a type name returns null when no such component is attached.
                // The casts then store null rather than failing.
                Script.FastVignetteScript = (CC_FastVignette) Script.GetComponent("CC_FastVignette");
                Script.GrayscaleScript = (CC_Grayscale) Script.GetComponent("CC_Grayscale");
                Script.MainHueScript = (CC_HueSaturationValue) Script.GetComponent("CC_HueSaturationValue");
                Script.AmplifyColorScript = (AmplifyColorEffect) Script.GetComponent("AmplifyColorEffect");
                Script.GUIBlueberriePanel.Hide();
                Script.GUIGamePanel.gameObject.SetActive(true);
                Script.UI.Home.circle.gameObject.SetActive(true);
                Script.UI.Home.circle.MoveIn();
                Script.UI.Home.characters.gameObject.SetActive(true);
                Script.UI.Home.characters.MoveIn();
                Script.UI.Home.logo.gameObject.SetActive(true);
                Script.UI.Home.logo.MoveIn();
                Script.GUIStoryPanel.Hide();
                Script.GUIEditor.Bar.Hide();
                Script.GUIModalPanel.SetActive(false);
                Script.GUIBackHome.MoveOut();
                Script.GUIGamePanel.Hide();
                Script.GUICloudPanel.Hide();
                Script.bGUIAccountPanelOpened = false;
                // Hides the first four drones, so `aDrones` must hold at least four entries.
                Script.aDrones[0].hide(null);
                Script.aDrones[1].hide(null);
                Script.aDrones[2].hide(null);
                Script.aDrones[3].hide(null);
                // These paths are stored on the enumerator. The stats and stages database paths
                // below are built from them.
                AppPath = UnityEngine.Application.dataPath;
                DocPath = UnityEngine.Application.persistentDataPath;
                StreamPath = UnityEngine.Application.streamingAssetsPath;
                // With `isPremium` set true here, the premium branch further down is the one
                // taken: the premium label is shown and ads are turned off.
                Script.isPremium = true;
                UnityEngine.Debug.Log("appPath : " + AppPath);
                UnityEngine.Debug.Log("docPath : " + DocPath);
                UnityEngine.Debug.Log("streamPath : " + StreamPath);
                // Stats live in the writable persistent data folder. Stages are read straight from
                // streaming assets.
                Script.SQLDBStatsPath = DocPath + "/stats.db";
                Script.SQLDBStagesPath = StreamPath + "/swapswap.db";
                // On first run the seed `stats.db` shipped in streaming assets is copied into the
                // persistent folder. If neither copy exists, the check below ends startup.
                if (!Script.IsFileExists(Script.SQLDBStatsPath)) {
                    UnityEngine.Debug.Log("STATS DB IS NOT THERE");
                    if (Script.IsFileExists(StreamPath + "/stats.db")) {
                        UnityEngine.Debug.Log(">> I FOUND THE STATS DB IN THE APP PATH");
                        Script.CopyFile(StreamPath + "/stats.db", DocPath + "/stats.db");
                    }
                    else
                        UnityEngine.Debug.Log(">> I DID NOT FIND THE STATS DB IN THE STREAM PATH !!");
                }
                // Returning false here ends the coroutine before any database is opened, the walls
                // are built or the home menu is shown. State 2 never runs.
                if (!Script.IsFileExists(Script.SQLDBStatsPath)) {
                    UnityEngine.Debug.Log("DB STATS ABSENTE :" + Script.SQLDBStatsPath);
                    return false;
                }
                UnityEngine.Debug.Log("DB STATS EST LA");
                UnityEngine.Debug.Log("OUVERTURE DE LA BASE STATISTICS : " + Script.SQLDBStatsPath);
                // Both connections are stored on `Script` and left open. Other routines, such as
                // `GamerFbIdFix`, query `SQLConnexionStats` after this point.
                Script.SQLConnexionStats = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + Script.SQLDBStatsPath + ";");
                Script.SQLConnexionStats.Open();
                UnityEngine.Debug.Log("OUVERTURE DE LA BASE PRINCIPALE : " + Script.SQLDBStagesPath);
                Script.SQLConnexionStages = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + Script.SQLDBStagesPath + ";");
                Script.SQLConnexionStages.Open();
                HasColumn = false;
                Command = Script.SQLConnexionStats.CreateCommand();
                Command.CommandText = "PRAGMA table_info(mylevels);";
                Reader = Command.ExecuteReader();
                while (Reader.Read())
                    if (Reader.GetString(1) == "theme") {
                        HasColumn = true;
                        break;
                    }
                // The reader is closed before any `ALTER TABLE` runs on the same connection.
                Reader.Close();
                if (!HasColumn) {
                    UnityEngine.Debug.Log("DATABASE STRUCTURE FIX : Adding theme column to mylevels table");
                    Command = Script.SQLConnexionStats.CreateCommand();
                    Command.CommandText = "ALTER TABLE mylevels ADD COLUMN theme VARCHAR;";
                    Command.ExecuteNonQuery();
                }
                // Same check for `mynote` on `mystatlevels`. Because of `DEFAULT -1`, rows that
                // already exist read -1 for the new column.
                HasColumn = false;
                Command = Script.SQLConnexionStats.CreateCommand();
                Command.CommandText = "PRAGMA table_info(mystatlevels);";
                Reader = Command.ExecuteReader();
                while (Reader.Read())
                    if (Reader.GetString(1) == "mynote") {
                        HasColumn = true;
                        break;
                    }
                Reader.Close();
                if (!HasColumn) {
                    UnityEngine.Debug.Log("DATABASE STRUCTURE FIX : Adding mynote column to mystatlevels table");
                    Command = Script.SQLConnexionStats.CreateCommand();
                    Command.CommandText = "ALTER TABLE mystatlevels ADD COLUMN mynote INTEGER DEFAULT -1;";
                    Command.ExecuteNonQuery();
                }
                // In the editor the id file sits under `_AppDataPath` inside the project data
                // folder. In a player build it sits in the persistent data folder.
                if (UnityEngine.Application.isEditor) {
                    GamerFile = UnityEngine.Application.dataPath;
                    GamerFile = GamerFile + "/_AppDataPath/gamer.txt";
                }
                else
                    GamerFile = UnityEngine.Application.persistentDataPath + "/gamer.txt";
                // With no file, `localIdCreate` is called. The id logged next is whatever
                // `oGamer.id` holds after that call.
                if (!Script.IsFileExists(GamerFile)) {
                    UnityEngine.Debug.Log("gamer.txt does not exist, try to create it");
                    Script.localIdCreate();
                }
                else {
                    UnityEngine.Debug.Log("gamer.txt exists, try to read it");
                    // The whole file content, as `ReadFile` returns it, becomes the gamer id.
                    Script.oGamer.id = Script.ReadFile(GamerFile);
                }
                UnityEngine.Debug.Log("GAMER ID : " + Script.oGamer.id);
                Script.localLog = new LocalLog();
                // The log file name embeds the gamer id. For example, an id of 42 gives
                // `/log42.txt` in the same folder that `gamer.txt` uses.
                if (UnityEngine.Application.isEditor) {
                    LogFile = UnityEngine.Application.dataPath;
                    LogFile = LogFile + ("/_AppDataPath/log" + Script.oGamer.id + ".txt");
                }
                else
                    LogFile = UnityEngine.Application.persistentDataPath + "/log" + Script.oGamer.id + ".txt";
                // A missing or empty log file falls back to `"{}"`, so `Parse` yields an empty
                // object. Otherwise the file text goes through `Common.Cryptography.AES.Decrypt`
                // before parsing.
                if (!Script.IsFileExists(LogFile))
                    LogText = "{}";
                else {
                    LogText = Script.ReadFile(LogFile);
                    if (LogText == string.Empty)
                        LogText = "{}";
                    else
                        LogText = Common.Cryptography.AES.Decrypt(LogText);
                }
                UnityEngine.Debug.Log("Gamer Local Log : " + LogText);
                Script.oGamer.log = Boomlagoon.JSON.JSONObject.Parse(LogText);
                // The defaults are set before the query so that NULL `music` or `sfx` columns in
                // an existing row leave these values in place.
                Script.oGamer.musicVolume = Script.defaultMusicVolume;
                Script.oGamer.sfxVolume = Script.defaultSFXVolume;
                Command = Script.SQLConnexionStats.CreateCommand();
                // Looks up the `accounts` row for the current local id. The `@localid` parameter
                // carries the id read from or created for `gamer.txt`.
                Command.CommandText = "SELECT stockundo,stockblueberries,fbid,music,sfx,stocksolutions,locale FROM accounts WHERE localid = @localid;";
                Command.Parameters.AddWithValue("@localid", Script.oGamer.id);
                Reader = Command.ExecuteReader();
                // Only the first matching row is read. The column order here must match the
                // `SELECT` list: 0 undo, 1 blueberries, 2 fbid, 3 music, 4 sfx, 5 solutions, 6
                // locale.
                if (Reader.Read()) {
                    Script.oGamer.nStockUndo = Reader.GetInt32(0);
                    Script.oGamer.nStockBlueberries = Reader.GetInt32(1);
                    Script.oGamer.FBid = Reader.GetString(2);
                    if (!Reader.IsDBNull(3))
                        Script.oGamer.musicVolume = Reader.GetFloat(3);
                    if (!Reader.IsDBNull(4))
                        Script.oGamer.sfxVolume = Reader.GetFloat(4);
                    Script.oGamer.nStockSolutions = Reader.GetInt32(5);
                    Script.oGamer.locale = Reader.GetString(6);
                }
                else {
                    // With no row for this id, a new account is inserted. It gets the default
                    // stocks, the system language as locale, empty strings for the `fb` fields,
                    // and 0.5/0.7 in `music`/`sfx`. The in-memory stocks and locale are then set
                    // to the same defaults.
                    Command = Script.SQLConnexionStats.CreateCommand();
                    Command.CommandText = "INSERT INTO accounts (id,localid,stockundo,stockblueberries,fbid,fbname,fbfirstname,fblocale,music,sfx,stocksolutions,locale)  VALUES (null,@localid,@stockundo,@stockblueberries,\"\",\"\",\"\",\"\",0.5,0.7,@stocksolutions,@locale);";
                    Command.Parameters.AddWithValue("@localid", Script.oGamer.id);
                    Command.Parameters.AddWithValue("@stockundo", Script.nDefaultStockUndo);
                    Command.Parameters.AddWithValue("@stockblueberries", Script.nDefaultStockBlueberries);
                    Command.Parameters.AddWithValue("@stocksolutions", Script.nDefaultStockSolutions);
                    Command.Parameters.AddWithValue("@locale", Script.systemLanguage);
                    Command.ExecuteNonQuery();
                    Script.oGamer.nStockUndo = Script.nDefaultStockUndo;
                    Script.oGamer.nStockBlueberries = Script.nDefaultStockBlueberries;
                    Script.oGamer.nStockSolutions = Script.nDefaultStockSolutions;
                    Script.oGamer.locale = Script.systemLanguage;
                }
                // One `Close` covers both branches; the `SELECT` reader is open in either case.
                Reader.Close();
                // The settings panel and the undo/blueberry counters are initialised only after
                // the account values are known.
                Script.UI.SettingsPanel.init();
                Script.GUIGamePanel.SetUndo(Script.oGamer.nStockUndo);
                Script.GUIBlueberriePanel.SetBlueberries(Script.oGamer.nStockBlueberries);
                // The dictionary is reloaded only when the stored locale differs from the system
                // language, which replaces the null initialisation done earlier.
                if (Script.systemLanguage != Script.oGamer.locale)
                    Script.DICO_Init(Script.oGamer.locale);
                if (Script.isPremium) {
                    Script.GUIPremiumLabel.SetActive(true);
                    Script.AdIsActive = false;
                }
                else {
                    Script.GUIPremiumLabel.SetActive(false);
                    Script.AdIsActive = true;
                }
                Script.bIsInEditMode = false;
                Script.bIsQuitBarOpened = false;
                // Hides six blueberry objects, so `aMyrtilles` needs at least six entries.
                Count = 0;
                for (; Count < 6; Count++)
                    Script.aMyrtilles[Count].hide();
                WallIndex = 0;
                Index = 0;
                // 425 = 17 rows × 25 columns, matching the two loops below; WallIndex is the
                // running flat index row * 25 + col.
                Script.Walls = new Wall[425];
                Script.WallsOriginStates = new int[425];
                // The garden theme is loaded before the grid loop because each wall picks
                // `textures[Index]` with `Index` from `Random.Range(0, 4)`. The integer range
                // excludes its upper bound, so the index is 0 to 3 and `textures` needs at least
                // four entries.
                Script.oTheme.load("garden");
                Script.nRow = 0;
                // `nRow` and `nCol` are fields on `Script`, not locals. After the loops they hold
                // 17 and 25.
                while (Script.nRow < 17) {
                    Script.nCol = 0;
                    while (Script.nCol < 25) {
                        // `Width`, `Height`, `Depth`, `Columns` and `Rows` receive random values
                        // here. Their ranges exclude the upper bound, for example `Height` is 0 to
                        // 16.
                        Width = UnityEngine.Random.Range(0, 24);
                        Height = UnityEngine.Random.Range(0, 17);
                        Depth = UnityEngine.Random.Range(0, 359);
                        Columns = UnityEngine.Random.Range(0, 359);
                        Rows = UnityEngine.Random.Range(0, 10);
                        // Column maps to x and row to negative z, all at y = -1. For example, row
                        // 2 column 5 is placed at (5, -1, -2) with `WallIndex` 2 × 25 + 5 = 55.
                        WallPosition = new UnityEngine.Vector3(Script.nCol, -1f, -Script.nRow);
                        // Each wall is cloned with a 180 degree x rotation and parented under
                        // `WallsContainer`. The rotation is then overridden by the `DORotate` call
                        // below.
                        Script.Walls[WallIndex] = UnityEngine.Object.Instantiate(Script.pfbWall, WallPosition, UnityEngine.Quaternion.Euler(180f, 0f, 0f));
                        Script.Walls[WallIndex].gameObject.transform.parent = Script.WallsContainer.transform;
                        Index = UnityEngine.Random.Range(0, 4);
                        // The texture is applied to the child named `Cube` through `.material`.
                        // That gives each wall its own material instance, so setting its
                        // `mainTexture` does not change the prefab's shared material.
                        WallCube = Script.Walls[WallIndex].gameObject.transform.Find("Cube").gameObject;
                        Script.Walls[WallIndex].texture = Script.oTheme.textures[Index];
                        WallCube.GetComponent<UnityEngine.Renderer>().material.mainTexture = Script.Walls[WallIndex].texture;
                        Script.Walls[WallIndex].vInitialPosition = WallPosition;
                        // `index`, `x` and `y` let a wall be traced back to its slot in `Walls`
                        // and its grid cell. Each wall starts in state 0, and its origin state is
                        // recorded as 0 as well.
                        Script.Walls[WallIndex].index = WallIndex;
                        Script.Walls[WallIndex].state = 0;
                        Script.Walls[WallIndex].x = Script.nCol;
                        Script.Walls[WallIndex].y = Script.nRow;
                        Script.Walls[WallIndex].sPropType = "0";
                        // `Index` is then set to 2, so every wall's `rotation` is 2 and the chain
                        // below always picks (0, 90, 90).
                        Index = UnityEngine.Random.Range(2, 4);
                        Index = 2;
                        Script.Walls[WallIndex].rotation = Index;
                        WallRotation = Index;
                        // Rotation codes map to Euler angles: 1 gives (90, 0, 0), 2 gives (0, 90,
                        // 90), 3 gives (0, 0, 180), and any other value gives (0, 270, -90).
                        if (WallRotation == 1)
                            WallAngles = new UnityEngine.Vector3(90f, 0f, 0f);
                        else if (WallRotation == 2)
                            WallAngles = new UnityEngine.Vector3(0f, 90f, 90f);
                        else if (WallRotation == 3)
                            WallAngles = new UnityEngine.Vector3(0f, 0f, 180f);
                        else
                            WallAngles = new UnityEngine.Vector3(0f, 270f, -90f);
                        // A zero duration makes the tween land on the target angles right away.
                        DG.Tweening.ShortcutExtensions.DORotate(Script.Walls[WallIndex].transform, WallAngles, 0f, DG.Tweening.RotateMode.Fast);
                        // Every wall is hidden once it is built, so the grid exists but is not
                        // shown at startup.
                        Script.Walls[WallIndex].hide();
                        Script.WallsOriginStates[WallIndex] = 0;
                        WallIndex++;
                        Script.nCol = Script.nCol + 1;
                    }
                    Script.nRow = Script.nRow + 1;
                }
                // The camera switch to `"demo"` runs as its own coroutine alongside this one. This
                // routine does not wait for it.
                Script.StartCoroutine(Script.CameraModeTo("demo", null, true));
                // Records state 2 and hands Unity a 0.5 second wait. When Unity resumes,
                // `MoveNext` runs the case 2 branch.
                return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
            }
        }
    }

    /// <summary>
    /// Holds the two constructor arguments. Each `GetEnumerator` call builds a fresh enumerator
    /// from them, so every run starts from state 0 with its own reader and counters.
    /// </summary>
    [System.Serializable]
    internal sealed class GamerFbIdFix : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// When true and the current gamer has no `FBid`, the routine ends disconnected instead of
        /// listing stored accounts.
        /// </summary>
        internal bool autoLog;
        internal MainScript owner;

        public GamerFbIdFix(bool bAutoLog, MainScript self_)
        {
            this.autoLog = bAutoLog;
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator() => new MainScript.GamerFbIdFix.GamerFbIdFixEnumerator(autoLog, owner);

        [System.Serializable]
        internal sealed class GamerFbIdFixEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// These are fields rather than locals because `MoveNext` returns at each yield. The
            /// reader, `accountIndex` and `pictureRequest` must survive until the next call resumes
            /// the same row.
            /// </summary>
            internal Mono.Data.Sqlite.SqliteCommand command;
            internal Mono.Data.Sqlite.SqliteDataReader reader;
            internal string picturePath;
            internal int accountIndex;
            internal UnityEngine.WWW pictureRequest;
            internal bool autoLog;
            internal MainScript owner;

            public GamerFbIdFixEnumerator(bool bAutoLog, MainScript self_)
            {
                this.autoLog = bAutoLog;
                this.owner = self_;
            }

            /// <summary>
            /// Each call resumes at one of several points. The first call loads the current gamer's
            /// `accounts` row. If that gamer has an `FBid`, it waits for the picture file (state 2)
            /// and finishes connected. Otherwise, unless `autoLog` is set, it lists up to four
            /// accounts with a non-empty `fbid`. Each listed account with a picture file on disk
            /// waits on its own load (state 3) before its button is updated.
            /// </summary>
            public override bool MoveNext()
            {
                // `pictureLoaded` is true only when resuming from state 3. It makes the code skip
                // the lookup block and re-enter the listing loop on the same row without reading a
                // new one.
                bool pictureLoaded = false;
                switch (_state) {
                case 1:
                    return false;
                // The current gamer's picture request has finished. Its texture is shown on the
                // panel and the gamer is marked connected before the routine ends.
                case 2:
                    owner.oGamer.FBPicture = pictureRequest.textureNonReadable;
                    owner.GUIFBPanel.SetPicture(owner.oGamer.FBPicture);
                    owner.GUIFBPanel.Show();
                    owner.oGamer.connectingState = "connected";
                    YieldDefault(1);
                    return false;
                // An account's picture has finished loading. `break` falls through to the listing
                // loop with `pictureLoaded` set, so only the button update and the step to the
                // next index run.
                case 3:
                    owner.aAccounts[accountIndex].FBPicture = pictureRequest.textureNonReadable;
                    pictureLoaded = true;
                    break;
                }
                if (!pictureLoaded) {
                    UnityEngine.Debug.Log("GamerFBidFixAttempt : search for " + owner.oGamer.id);
                    // An empty id skips the lookup, leaving `oGamer`'s fields as they were before
                    // this routine.
                    if (owner.oGamer.id != string.Empty) {
                        command = owner.SQLConnexionStats.CreateCommand();
                        command.CommandText = "SELECT fbid,fbfirstname,fbname,fblocale,stockundo,stockblueberries,music,sfx,stocksolutions,locale FROM accounts WHERE localid = @localid;";
                        command.Parameters.AddWithValue("@localid", owner.oGamer.id);
                        reader = command.ExecuteReader();
                        // Only the first row for this local id is read. When none matches,
                        // `oGamer` keeps its values.
                        if (reader.Read()) {
                            UnityEngine.Debug.Log("GamerFBidFixAttempt : found gamer " + owner.oGamer.id);
                            owner.oGamer.FBid = reader.GetString(0);
                            owner.oGamer.FBFirstname = reader.GetString(1);
                            owner.oGamer.FBName = reader.GetString(2);
                            owner.oGamer.FBLocale = reader.GetString(3);
                            owner.oGamer.FBBirthday = string.Empty;
                            owner.oGamer.nStockUndo = reader.GetInt32(4);
                            owner.oGamer.nStockBlueberries = reader.GetInt32(5);
                            owner.oGamer.musicVolume = owner.defaultMusicVolume;
                            owner.oGamer.sfxVolume = owner.defaultSFXVolume;
                            if (!reader.IsDBNull(6))
                                owner.oGamer.musicVolume = reader.GetFloat(6);
                            if (!reader.IsDBNull(7))
                                owner.oGamer.sfxVolume = reader.GetFloat(7);
                            owner.oGamer.nStockSolutions = reader.GetInt32(8);
                            owner.oGamer.locale = reader.GetString(9);
                            // A stored music volume of exactly 0 turns menu music off. Any other
                            // value turns it on.
                            if (owner.oGamer.musicVolume == 0) {
                                owner.bMusicIsOn = false;
                                owner.musicMenuStop(true);
                            }
                            else {
                                owner.bMusicIsOn = true;
                                owner.musicMenuPlay();
                            }
                            owner.GUIGamePanel.SetUndo(owner.oGamer.nStockUndo);
                            owner.GUIBlueberriePanel.SetBlueberries(owner.oGamer.nStockBlueberries);
                        }
                        reader.Close();
                    }
                    // A non-empty `FBid` means the current gamer is linked. Its picture path
                    // follows the same editor/player split as the listed accounts: for example, in
                    // a build `FBid` 123 gives `persistentDataPath/pic123`.
                    if (owner.oGamer.FBid != string.Empty) {
                        if (UnityEngine.Application.isEditor) {
                            picturePath = UnityEngine.Application.dataPath;
                            picturePath = picturePath + ("/_AppDataPath/Pictures/" + owner.oGamer.FBid);
                        }
                        else
                            picturePath = UnityEngine.Application.persistentDataPath + "/pic" + owner.oGamer.FBid;
                        if (owner.IsFileExists(picturePath)) {
                            pictureRequest = new UnityEngine.WWW("file://" + picturePath);
                            // Records state 2 and yields the `WaitForWWW` coroutine, so the next
                            // `MoveNext` runs once it finishes.
                            return Yield(2, owner.StartCoroutine(owner.WaitForWWW(pictureRequest, 15f)));
                        }
                        // A missing picture file still leaves the gamer connected. Only the
                        // picture panel update is skipped.
                        UnityEngine.Debug.Log("GamerFBidFixAttempt : Picture File Missing");
                        owner.oGamer.connectingState = "connected";
                        YieldDefault(1);
                        return false;
                    }
                    if (autoLog) {
                        owner.oGamer.connectingState = "disconnected";
                        YieldDefault(1);
                        return false;
                    }
                    // Lists every account with a non-empty `fbid`. The row order is whatever
                    // SQLite returns, since the query has no `ORDER BY`.
                    command = owner.SQLConnexionStats.CreateCommand();
                    command.CommandText = "SELECT fbid,fbfirstname,fbname,fblocale,stockundo,stockblueberries,localid,music,sfx,stocksolutions,locale FROM accounts WHERE fbid != \"\";";
                    reader = command.ExecuteReader();
                    accountIndex = 0;
                    // There are only four account slots, so at most four stored social accounts
                    // are listed.
                    owner.aAccounts = new Gamer[4];
                    owner.aAccounts[0] = new Gamer();
                    owner.aAccounts[1] = new Gamer();
                    owner.aAccounts[2] = new Gamer();
                    owner.aAccounts[3] = new Gamer();
                }
                // On resume, `pictureLoaded` is true, so the body runs without a `Read`. Otherwise
                // `accountIndex` is checked before `Read`, which stops the loop with four slots
                // filled without consuming a fifth row. The loop also stops when rows run out.
                while (pictureLoaded || accountIndex < owner.aAccounts.Length && reader.Read()) {
                    if (!pictureLoaded) {
                        UnityEngine.Debug.Log("GamerFBidFixAttempt : list accounts found " + accountIndex);
                        // Each listed row gets a new `Gamer`, replacing the placeholder created
                        // above. Unfilled slots keep those placeholders.
                        owner.aAccounts[accountIndex] = new Gamer();
                        owner.aAccounts[accountIndex].FBid = reader.GetString(0);
                        // The first name is lowercased before it reaches the account button.
                        owner.aAccounts[accountIndex].FBFirstname = reader.GetString(1).ToLower();
                        owner.aAccounts[accountIndex].FBName = reader.GetString(2);
                        owner.aAccounts[accountIndex].FBLocale = reader.GetString(3);
                        owner.aAccounts[accountIndex].FBBirthday = string.Empty;
                        owner.aAccounts[accountIndex].nStockUndo = reader.GetInt32(4);
                        owner.aAccounts[accountIndex].nStockBlueberries = reader.GetInt32(5);
                        owner.aAccounts[accountIndex].id = reader.GetString(6);
                        owner.aAccounts[accountIndex].musicVolume = owner.defaultMusicVolume;
                        owner.aAccounts[accountIndex].sfxVolume = owner.defaultSFXVolume;
                        if (!reader.IsDBNull(7))
                            owner.aAccounts[accountIndex].musicVolume = reader.GetFloat(7);
                        if (!reader.IsDBNull(8))
                            owner.aAccounts[accountIndex].sfxVolume = reader.GetFloat(8);
                        owner.aAccounts[accountIndex].nStockSolutions = reader.GetInt32(9);
                        owner.aAccounts[accountIndex].locale = reader.GetString(10);
                        UnityEngine.Debug.Log("GamerFBidFixAttempt : account " + accountIndex + " FirstName = " + owner.aAccounts[accountIndex].FBFirstname);
                        if (UnityEngine.Application.isEditor) {
                            picturePath = UnityEngine.Application.dataPath;
                            picturePath = picturePath + ("/_AppDataPath/Pictures/" + owner.aAccounts[accountIndex].FBid);
                        }
                        else
                            picturePath = UnityEngine.Application.persistentDataPath + "/pic" + owner.aAccounts[accountIndex].FBid;
                        // If the picture file exists, the routine records state 3 and yields. When
                        // no file exists, `FBPicture` stays as the new `Gamer` left it when the
                        // button is updated.
                        if (owner.IsFileExists(picturePath)) {
                            pictureRequest = new UnityEngine.WWW("file://" + picturePath);
                            return Yield(3, owner.StartCoroutine(owner.WaitForWWW(pictureRequest, 15f)));
                        }
                    }
                    // Cleared so the next pass of the loop reads a new row instead of repeating
                    // the button update.
                    pictureLoaded = false;
                    // The button at the same index as the account is updated, so
                    // `aAccountsButtons` needs at least four entries.
                    owner.aAccountsButtons[accountIndex].AccountUpdate(owner.aAccounts[accountIndex].FBPicture, owner.aAccounts[accountIndex].FBFirstname);
                    UnityEngine.Debug.Log(">> 8");
                    accountIndex++;
                }
                reader.Close();
                // No account rows were listed, so an error popup is shown.
                if (accountIndex <= 0)
                {
                    owner.oGamer.connectingState = "disconnected";
                    owner.PopinMessageSmall.Display("OK", string.Empty, string.Empty, "There was an error when trying to connect your account. Please check your internet connexion or try again later", 3);
                }
                // The listing path always ends disconnected, whether or not accounts were found.
                owner.oGamer.connectingState = "disconnected";
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed partial class StateRoutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// The `MainScript` instance the routine's enumerator acts on. It is passed on to every
        /// enumerator this class creates.
        /// </summary>
        internal MainScript owner;

        public StateRoutine(MainScript self_)
        { this.owner = self_; }
        /// <summary>
        /// Each enumeration gets its own `StateRoutineEnumerator` bound to the same owner, so
        /// separate runs do not share progress.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator() => new MainScript.StateRoutine.StateRoutineEnumerator(owner);
    }
}
