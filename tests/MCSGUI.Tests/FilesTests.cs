using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace MCSGUI.Tests
{
    /// <summary>Server settings, software settings, installing, plugins, mods, maps, import; and the file rules under them.</summary>
    [Collection("gui")]
    public class FilesTests
    {
        /// <summary>
        /// One Gui is shared by the "gui" collection, so these tests run one at a time against the
        /// same window and server folder.
        /// </summary>
        readonly Gui gui;
        static readonly string Server = Path.Combine(Gui.Dir, "server");
        static readonly string Ini = Path.Combine(Gui.Dir, "config.ini");
        /// <summary>
        /// xUnit builds a new instance for each test, so tmp is emptied before every test.
        /// </summary>
        readonly string tmp = Path.Combine(Gui.Dir, "files-test");

        public FilesTests(Gui gui)
        {
            this.gui = gui;
            if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
            Directory.CreateDirectory(tmp);
        }

        static string Config(string key) => WinAPI.GetPrivateProfileString(Ini, "config", key, null);

        /// <summary>Writes a zip under tmp holding entries given as name, text, name, text...</summary>
        string Zip(string name, params string[] entries)
        {
            string path = Path.Combine(tmp, name);
            using (var zip = new ZipOutputStream(File.Create(path)))
                for (int i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entries[i]));
                    byte[] b = Encoding.UTF8.GetBytes(entries[i + 1]);
                    zip.Write(b, 0, b.Length);
                }
            return path;
        }

        /// <summary>Writes each file (its own name as text) under tmp\name, or under name when it is a full path.</summary>
        string Folder(string name, params string[] files)
        {
            string dir = Path.Combine(tmp, name);
            foreach (string f in files)
            {
                // Nested names such as "region/r.0.0.mca" need their folders first. A full path as
                // name makes Path.Combine ignore tmp.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
                File.WriteAllText(Path.Combine(dir, f), f);
            }
            return dir;
        }

        /// <summary>The rows of a list as name|version|file, sorted.</summary>
        string[] Rows(string list) => gui.Ui(() => gui.Get<ListView>(list).Items.Cast<ListViewItem>()
            .Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[3].Text).OrderBy(r => r).ToArray());

        /// <summary>Selects a file's row (Mono keeps no selection in a list without a handle).</summary>
        void Select(string list, string file) => gui.Ui(() =>
        {
            ListView lv = gui.Get<ListView>(list);
            // With no handle the && stops before the assignment, so nothing is selected and false
            // comes back.
            return lv.Handle != IntPtr.Zero && (lv.Items.Cast<ListViewItem>().First(i => i.SubItems[3].Text == file).Selected = true);
        });

        /// <summary>
        /// Raises the tab's Selecting handler directly, which reloads the page from config.ini.
        /// </summary>
        void SelectTab(string page) => gui.Run("tabControl1_Selecting",
            gui.Ui(() => new TabControlCancelEventArgs(gui.Get<TabPage>(page), 0, false, TabControlAction.Selecting)));

        MCServerSet Settings => gui.Ui(() => gui.Get<PropertyGrid>("propertyGrid1").SelectedObject as MCServerSet);

        [Fact]
        public void ServerSettingsDefaultSavedAndReread()
        {
            Directory.CreateDirectory(Server);
            File.Delete(Path.Combine(Server, "server.properties"));
            gui.Click("button_readServerSet_Click");
            MCServerSet set = Settings;
            // Defaults used when server.properties is missing.
            Assert.Equal(("A Minecraft Server", 25565, 1), (set.motd, (int)set.serverport, (int)set.difficulty));

            // Ui needs a result, so lambdas that only set values return 0.
            gui.Ui(() => { set.motd = "Files Test"; set.serverport = 25599; set.difficulty = 3; return 0; });
            Assert.Equal(new[] { "保存设置成功" }, gui.Click("button_saveServerSet_Click"));
            string[] lines = File.ReadAllLines(Path.Combine(Server, "server.properties"));
            foreach (string l in new[] { "motd=Files Test", "server-port=25599", "difficulty=3", "level-name=world" }) Assert.Contains(l, lines);

            gui.Click("button_readServerSet_Click");
            // Rereading builds a new object, so the values below come from the file.
            Assert.NotSame(set, Settings);
            Assert.Equal(("Files Test", 25599, 3), (Settings.motd, (int)Settings.serverport, (int)Settings.difficulty));
        }

        [Fact]
        public void SoftwareSettingsLandInConfigAndComeBack()
        {
            TextBox Box(string name) => gui.Get<TextBox>(name);
            try
            {
                gui.Ui(() => Box("textBox_javaCanShu").Text = "-Dfiles.test=1");
                gui.Ui(() => Box("textBox_MoreLine").Text = "--files-test");
                // No button is pressed: the text boxes write config.ini as their text changes.
                Assert.Equal(("-Dfiles.test=1", "--files-test"), (Config("javaParameter"), Config("MoreLine")));

                // Both non-numbers and negative numbers are refused.
                foreach (string bad in new[] { "abc", "-1" })
                {
                    gui.Ui(() => Box("textBox_MaxMemory").Text = bad);
                    Assert.Contains("请输入正确的数字", gui.Click("button_saveMemory_Click").Single());
                }
                gui.Ui(() => Box("textBox_MaxMemory").Text = "1024");
                Assert.Equal(new[] { "设置已保存" }, gui.Click("button_saveMemory_Click"));
                Assert.Equal("1024", Config("MaxMemory"));

                // Emptied here so the final check shows the tab reload brought 1024 back from
                // config.ini.
                gui.Ui(() => Box("textBox_MaxMemory").Text = "");
                string[] radios = { "Craftbukkit", "Cauldron", "guanFang", "guanFangForge" };
                // Counts down so each click changes ServerType from the previous value, ending at
                // 0.
                for (int type = 3; type >= 0; type--)
                {
                    gui.Click("radioButton_" + radios[type] + "_Click");
                    Assert.Equal(type.ToString(), Config("ServerType"));
                    // All radios are cleared so only the tab reload can check the right one.
                    gui.Ui(() => { foreach (string r in radios) gui.Get<RadioButton>("radioButton_" + r).Checked = false; return 0; });
                    SelectTab("tabPage_SoftwareSet");
                    Assert.True(gui.Ui(() => gui.Get<RadioButton>("radioButton_" + radios[type]).Checked), radios[type]);
                }
                Assert.Equal("1024", gui.Ui(() => Box("textBox_MaxMemory").Text));

                gui.Ui(() => Box("textBox_javaPath").Text = "");
                gui.Click("button_autoSeach_Click");
                string java = gui.Ui(() => Box("textBox_javaPath").Text);
                Assert.True(File.Exists(java) && Path.GetFileNameWithoutExtension(java) == "java", java);
                Assert.Equal(java, Config("javaPath"));
            }
            finally
            {
                gui.Ui(() => Box("textBox_javaCanShu").Text = Box("textBox_MoreLine").Text = "");
                // Puts back shared config.ini values that the other tests in the fixture also
                // read.
                WinAPI.WritePrivateProfileString(Ini, "config", "MaxMemory", "0");
            }
        }

        [Fact]
        public void InstallMcpAndJarWipeTheOldServer()
        {
            // The .mcp's Start.jar text is "cauldron", so the test can tell which package ended up
            // as server\Start.jar; a .jar is copied in as Start.jar.
            string mcp = Zip("cauldron.mcp", "Start.jar", "cauldron", "mods/a.txt", "a");
            string jar = Path.Combine(Folder("", "craftbukkit.jar"), "craftbukkit.jar");
            foreach (var (file, start, radio) in new[] { (mcp, "cauldron", "Cauldron"), (jar, "craftbukkit.jar", "Craftbukkit") })
            {
                // Planted each round to show that installing clears the old server folder.
                Folder(Server, "old.txt");
                Assert.Contains("服务端安装成功！", gui.Click("button_installServer_Click", DialogResult.Yes, file));
                Assert.Equal(start, File.ReadAllText(Path.Combine(Server, "Start.jar")));
                Assert.False(File.Exists(Path.Combine(Server, "old.txt")));
                Assert.True(gui.Ui(() => gui.Get<RadioButton>("radioButton_" + radio).Checked), radio);
            }
            // The jar round runs last, so ServerType ends as 0.
            Assert.Equal("0", Config("ServerType"));
        }

        [Fact]
        public void PluginsAddListDeleteAndRefuseWhileRunning()
        {
            gui.InstallServer();
            // The quoted version checks that quotes are stripped.
            string jar = Zip("FilesPlugin.jar", "plugin.yml", "name: FilesPlugin\nversion: '3.1'\nmain: x.Y\n");
            Assert.Equal(new[] { "插件安装成功！" }, gui.Click("toolStripMenuItem_addPlugins_Click", jar));
            Assert.True(Gui.WaitFor(() => Rows("listView_plugins").Contains("FilesPlugin|3.1|FilesPlugin.jar")));
            Select("listView_plugins", "FilesPlugin.jar");
            try
            {
                gui.StartServer();
                Assert.Equal(new[] { "请先关闭服务器再删除插件！" }, gui.Click("toolStripMenuItem_delPlugins_Click"));
                Assert.True(File.Exists(Path.Combine(Server, "plugins", "FilesPlugin.jar")));
            }
            finally { gui.StopServer(); }

            // No message box; the plugin is moved into plugins\remove rather than erased.
            Assert.Empty(gui.Click("toolStripMenuItem_delPlugins_Click"));
            Assert.True(File.Exists(Path.Combine(Server, "plugins", "remove", "FilesPlugin.jar")));
            Assert.False(File.Exists(Path.Combine(Server, "plugins", "FilesPlugin.jar")));
            Assert.True(Gui.WaitFor(() => !Rows("listView_plugins").Contains("FilesPlugin|3.1|FilesPlugin.jar")));
        }

        [Fact]
        public void ModsJarAndZipListedAndDeleted()
        {
            // Earlier tests may leave mods, such as mods/a.txt from the .mcp install.
            if (Directory.Exists(Path.Combine(Server, "mods"))) Directory.Delete(Path.Combine(Server, "mods"), true);
            string info = "[{\"modid\":\"x\",\"name\":\"X Mod\",\"version\":\"1.2\"}]";
            foreach (string mod in new[] { Zip("xmod.jar", "mcmod.info", info), Zip("ymod.zip", "mcmod.info", info.Replace("X", "Y")) })
                Assert.Equal(new[] { "MOD安装成功！" }, gui.Click("toolStripMenuItem2_Click", mod));
            Assert.True(Gui.WaitFor(() => Rows("listView_mods").SequenceEqual(new[] { "X Mod|1.2|xmod.jar", "Y Mod|1.2|ymod.zip" })));

            Select("listView_mods", "ymod.zip");
            Assert.Empty(gui.Click("toolStripMenuItem3_Click"));
            Assert.True(File.Exists(Path.Combine(Server, "mods", "remove", "ymod.zip")));
            Assert.True(Gui.WaitFor(() => Rows("listView_mods").SequenceEqual(new[] { "X Mod|1.2|xmod.jar" })));
        }

        [Fact]
        public void MapExportDeleteAndChange()
        {
            foreach (string w in new[] { "world", "world_nether", "world_the_end" })
                if (Directory.Exists(Path.Combine(Server, w))) Directory.Delete(Path.Combine(Server, w), true);
            Assert.Equal(new[] { "未找到服务器地图！" }, gui.Click("导出服务器地图ToolStripMenuItem_Click", tmp));

            Folder(Path.Combine(Server, "world"), "level.dat", "region/r.0.0.mca");
            string outDir = Path.Combine(tmp, "out");
            Assert.Equal(new[] { "地图导出完毕" }, gui.Click("导出服务器地图ToolStripMenuItem_Click", outDir));
            Assert.True(File.Exists(Path.Combine(outDir, "导出地图", "world", "region", "r.0.0.mca")));
            Assert.Contains("已有备份地图", gui.Click("导出服务器地图ToolStripMenuItem_Click", outDir).Single());

            // The first message is the confirmation question, answered Yes.
            Assert.Equal(new[] { "地图已删除" }, gui.Click("删除服务器地图ToolStripMenuItem_Click", DialogResult.Yes).Skip(1));
            Assert.False(Directory.Exists(Path.Combine(Server, "world")));

            // A folder without region is refused and the deleted world stays absent.
            Assert.Contains("您选择的地图目录不正确", gui.Click("更换服务器地图ToolStripMenuItem_Click", Folder("bad", "level.dat")).Single());
            Assert.False(Directory.Exists(Path.Combine(Server, "world")));
            Folder(Path.Combine(Server, "world"), "old.dat");
            Assert.Equal(new[] { "地图更换完毕" }, gui.Click("更换服务器地图ToolStripMenuItem_Click", Folder("good", "level.dat", "region/r.1.1.mca")));
            Assert.True(File.Exists(Path.Combine(Server, "world", "region", "r.1.1.mca")) && !File.Exists(Path.Combine(Server, "world", "old.dat")));
        }

        [Fact]
        public void ImportPackPicksStartJarAndType()
        {
            Folder(Server, "old.txt");
            string pack = Folder("pack", "cauldron-1.7.10.jar", "mods/m.jar", "server.properties");
            // The first message is the confirmation question.
            Assert.Equal(new[] { "导入完毕！" }, gui.Click("导入ToolStripMenuItem_Click", DialogResult.Yes, pack).Skip(1));
            Assert.Equal("cauldron-1.7.10.jar", File.ReadAllText(Path.Combine(Server, "Start.jar")));
            Assert.True(File.Exists(Path.Combine(Server, "mods", "m.jar")) && !File.Exists(Path.Combine(Server, "old.txt")));
            Assert.Equal("1", Config("ServerType"));
        }

        [Fact]
        public void ImportTellsOfficialJarsApartAndRefusesFolderWithoutJar()
        {
            // An official jar alone gives type 2; with a mods folder it gives 3.
            foreach (var (files, type) in new[] { (new[] { "minecraft_server.1.7.10.jar" }, "2"), (new[] { "minecraft_server.1.7.10.jar", "mods/m.jar" }, "3") })
            {
                Assert.Contains("导入完毕！", gui.Click("导入ToolStripMenuItem_Click", DialogResult.Yes, Folder("official" + type, files)));
                Assert.Equal(("minecraft_server.1.7.10.jar", type), (File.ReadAllText(Path.Combine(Server, "Start.jar")), Config("ServerType")));
            }
            Assert.Contains("未找到jar文件", gui.Click("导入ToolStripMenuItem_Click", DialogResult.Yes, Folder("empty", "readme.txt")).Last());
        }

        [Fact]
        public void MCconfigReadsSetsAndSaves()
        {
            string path = Path.Combine(tmp, "server.properties");
            var mc = new MCconfig();
            mc.Init(path);
            Assert.Equal("", mc.GetString("motd"));

            // The commented line and the line order are kept, spaces around key and value are
            // trimmed, and new keys are appended at the end.
            File.WriteAllLines(path, new[] { "#motd=comment", "pvp=true", " motd = Old ", "level-name=world" });
            mc.Init(path);
            Assert.Equal("Old", mc.GetString("motd"));
            mc.SetString("motd", "New");
            mc.SetString("hardcore", "true");
            Assert.True(mc.UnInit(true));
            Assert.Equal(new[] { "#motd=comment", "pvp=true", "motd=New", "level-name=world", "hardcore=true" }, File.ReadAllLines(path));

            // With a folder as path, UnInit(false) still reports true, but UnInit(true) reports
            // false because nothing can be written there.
            mc.Init(tmp);
            mc.SetString("a", "b");
            Assert.True(mc.UnInit(false));
            Assert.False(mc.UnInit(true));
        }

        [Fact]
        public void IniReadsAndWritesLikeWindows()
        {
            string path = Path.Combine(tmp, "t.ini");
            Assert.Equal("def", WinAPI.GetPrivateProfileString(path, "config", "Key", "def"));
            Assert.True(WinAPI.WritePrivateProfileString(path, "config", "Key", "1"));
            File.AppendAllLines(path, new[] { "", "[DNS]", "Key=dns" });
            // Section and key names match case-insensitively. The section keeps its spelling, the
            // key takes the new one ("key=2"), and a new section goes at the end.
            Assert.True(WinAPI.WritePrivateProfileString(path, "CONFIG", "key", "2"));
            Assert.True(WinAPI.WritePrivateProfileString(path, "config", "Other", "3"));
            Assert.True(WinAPI.WritePrivateProfileString(path, "Task", "k", "v"));
            Assert.Equal(("2", "3", "dns"), (WinAPI.GetPrivateProfileString(path, "Config", "KEY", null),
                WinAPI.GetPrivateProfileString(path, "config", "Other", null), WinAPI.GetPrivateProfileString(path, "dns", "key", null)));
            // A key from another section is not found, so the default comes back.
            Assert.Equal("def", WinAPI.GetPrivateProfileString(path, "DNS", "Other", "def"));
            Assert.Equal(new[] { "[config]", "key=2", "Other=3", "", "[DNS]", "Key=dns", "[Task]", "k=v" }, File.ReadAllLines(path));
        }

        [Fact]
        public void FileHelpersHandleBadInputAndPorts()
        {
            string noYml = Zip("noyml.jar", "a.txt", "x");
            string notZip = Path.Combine(tmp, "notzip.jar");
            File.WriteAllText(notZip, "not a zip");
            foreach (string jar in new[] { noYml, notZip })
            {
                other.GetPluginsInfo(jar, out string[] info);
                Assert.Equal(4, info.Length);
                // Even bad jars give four non-null entries, the last one the file name.
                Assert.DoesNotContain(null, info);
                Assert.Equal(Path.GetFileName(jar), info[3]);
            }
            Assert.False(other.UnZip(notZip, Path.Combine(tmp, "unzipped")));
            Assert.Equal(("a.jar", "b.jar"), (other.GetPathFileName(@"C:\x\y\a.jar"), other.GetPathFileName("/x/y/b.jar")));

            // Port 0 lets the system pick a free port. While it is held the check fails; after
            // Stop it passes.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.False(other.PortAvailable(port));
            listener.Stop();
            Assert.True(other.PortAvailable(port));
        }
    }
}
