// Stand-in for a Minecraft (Bukkit) server, used to test MinecraftServerGUI without the game.
// Not a real server: a player is a TCP connection that sends its name as one line.
// It also does the mcsgui_manager helper plugin's part (showplayerinfo) while
// plugins/mcsgui_manager.jar is present. Build: bash stubs/build-server.sh OUTDIR

import java.io.*;
import java.net.*;
import java.nio.charset.StandardCharsets;
import java.nio.file.*;
import java.text.SimpleDateFormat;
import java.util.*;

public class MCServerStub {
    static final String VERSION = "1.7.10-stub";
    static final String PLUGIN_VERSION = "2.0";

    static final PrintStream out = utf8Out();
    static final Object lock = new Object();
    static final Map<String, Player> players = new LinkedHashMap<String, Player>(); // key: lower-case name
    static final Set<String> ops = new TreeSet<String>();   // lower-case names
    static final Set<String> bans = new TreeSet<String>();  // lower-case names

    static int maxPlayers = 20;
    static boolean defaultCreative = false;
    static boolean pluginLoaded = false;
    static ServerSocket serverSocket;

    static class Player {
        final String name;
        final Socket socket;
        boolean creative;
        Player(String name, Socket socket, boolean creative) {
            this.name = name; this.socket = socket; this.creative = creative;
        }
    }

    static PrintStream utf8Out() {
        try {
            return new PrintStream(new FileOutputStream(FileDescriptor.out), true, "UTF-8");
        } catch (UnsupportedEncodingException e) {
            return System.out;
        }
    }

    static void log(String level, String msg) {
        String time = new SimpleDateFormat("HH:mm:ss").format(new Date());
        synchronized (out) {
            out.println("[" + time + " " + level + "]: " + msg);
            out.flush();
        }
    }
    static void info(String msg) { log("INFO", msg); }
    static void warn(String msg) { log("WARN", msg); }

    public static void main(String[] args) throws Exception {
        long t0 = System.nanoTime();
        info("Starting minecraft server version " + VERSION);

        Properties props = new Properties();
        File propFile = new File("server.properties");
        info("Loading properties");
        if (propFile.isFile()) {
            try (Reader r = new InputStreamReader(new FileInputStream(propFile), StandardCharsets.UTF_8)) {
                props.load(r);
            }
        } else {
            warn("server.properties does not exist, using defaults");
        }
        int port = intProp(props, "server-port", 25565);
        maxPlayers = intProp(props, "max-players", 20);
        String gm = props.getProperty("gamemode", "0").trim();
        defaultCreative = gm.equals("1") || gm.equalsIgnoreCase("creative");
        info("Default game type: " + (defaultCreative ? "CREATIVE" : "SURVIVAL"));

        readList("ops.txt", ops);
        readList("banned-players.txt", bans);

        info("Starting Minecraft server on *:" + port);
        try {
            serverSocket = new ServerSocket();
            serverSocket.bind(new InetSocketAddress("0.0.0.0", port));
        } catch (IOException e) {
            warn("**** FAILED TO BIND TO PORT!");
            warn("The exception was: " + e);
            warn("Perhaps a server is already running on that port?");
            System.exit(1);
        }

        if (new File("plugins", "mcsgui_manager.jar").isFile()) {
            info("[mcsgui_manager] Loading mcsgui_manager v" + PLUGIN_VERSION);
        }
        String level = props.getProperty("level-name", "world").trim();
        if (level.isEmpty()) level = "world";
        info("Preparing level \"" + level + "\"");
        new File(level, "region").mkdirs();
        if (new File("plugins", "mcsgui_manager.jar").isFile()) {
            pluginLoaded = true;
            info("[mcsgui_manager] Enabling mcsgui_manager v" + PLUGIN_VERSION);
        }

        Thread acceptor = new Thread(new Runnable() { public void run() { acceptLoop(); } }, "acceptor");
        acceptor.setDaemon(true);
        acceptor.start();

        info(String.format(Locale.ROOT, "Done (%.3fs)! For help, type \"help\" or \"?\"", (System.nanoTime() - t0) / 1e9));

        BufferedReader in = new BufferedReader(new InputStreamReader(System.in, StandardCharsets.UTF_8));
        String line;
        while ((line = in.readLine()) != null) {
            line = line.replace("\uFEFF", "").trim();
            if (line.startsWith("/")) line = line.substring(1).trim();
            if (line.isEmpty()) continue;
            if (!command(line)) break;
        }
        stop();
    }

    static int intProp(Properties p, String key, int def) {
        try { return Integer.parseInt(p.getProperty(key, "").trim()); }
        catch (NumberFormatException e) { return def; }
    }

    static void readList(String file, Set<String> set) {
        File f = new File(file);
        if (!f.isFile()) return;
        try {
            for (String s : Files.readAllLines(f.toPath(), StandardCharsets.UTF_8)) {
                s = s.replace("\uFEFF", "").trim();
                if (!s.isEmpty() && !s.startsWith("#")) set.add(s.toLowerCase(Locale.ROOT));
            }
        } catch (IOException e) {
            warn("Could not read " + file + ": " + e);
        }
    }

    // called with lock held
    static void saveList(String file, Set<String> set) {
        StringBuilder sb = new StringBuilder();
        for (String s : set) sb.append(s).append('\n');
        try {
            Files.write(Paths.get(file), sb.toString().getBytes(StandardCharsets.UTF_8));
        } catch (IOException e) {
            warn("Could not save " + file + ": " + e);
        }
    }

    /** Runs one console command; returns false when the server should stop. */
    static boolean command(String line) {
        String[] a = line.split("\\s+");
        String cmd = a[0].toLowerCase(Locale.ROOT);
        String arg1 = a.length > 1 ? a[1] : null;
        synchronized (lock) {
            if (cmd.equals("stop")) {
                return false;
            } else if (cmd.equals("list")) {
                info("There are " + players.size() + "/" + maxPlayers + " players online:");
                StringBuilder sb = new StringBuilder();
                for (Player p : players.values()) {
                    if (sb.length() > 0) sb.append(", ");
                    sb.append(p.name);
                }
                info(sb.toString());
            } else if (cmd.equals("say")) {
                String text = line.substring(a[0].length()).trim();
                if (text.isEmpty()) info("Usage: /say <message ...>");
                else info("[Server] " + text);
            } else if (cmd.equals("op") || cmd.equals("deop")) {
                if (arg1 == null) { info("Usage: /" + cmd + " <player>"); return true; }
                if (cmd.equals("op")) { ops.add(arg1.toLowerCase(Locale.ROOT)); info("Opped " + arg1); }
                else { ops.remove(arg1.toLowerCase(Locale.ROOT)); info("De-opped " + arg1); }
                saveList("ops.txt", ops);
            } else if (cmd.equals("gamemode")) {
                if (a.length < 3) { info("Usage: /gamemode <mode> [player]"); return true; }
                String m = a[1].toLowerCase(Locale.ROOT);
                boolean creative;
                if (m.equals("0") || m.equals("s") || m.equals("survival")) creative = false;
                else if (m.equals("1") || m.equals("c") || m.equals("creative")) creative = true;
                else { info("Usage: /gamemode <mode> [player]"); return true; }
                Player p = players.get(a[2].toLowerCase(Locale.ROOT));
                if (p == null) { info("That player cannot be found"); return true; }
                p.creative = creative;
                info("Set " + p.name + "'s game mode to " + (creative ? "Creative" : "Survival") + " Mode");
            } else if (cmd.equals("kick")) {
                if (arg1 == null) { info("Usage: /kick <player> [reason ...]"); return true; }
                Player p = players.get(arg1.toLowerCase(Locale.ROOT));
                if (p == null) { info("That player cannot be found"); return true; }
                disconnect(p, "Kicked by an operator.");
                info("Kicked " + p.name + " from the game");
            } else if (cmd.equals("ban")) {
                if (arg1 == null) { info("Usage: /ban <name> [reason ...]"); return true; }
                bans.add(arg1.toLowerCase(Locale.ROOT));
                saveList("banned-players.txt", bans);
                Player p = players.get(arg1.toLowerCase(Locale.ROOT));
                if (p != null) disconnect(p, "You are banned from this server.");
                info("Banned player " + arg1);
            } else if (cmd.equals("help") || cmd.equals("?")) {
                info("--- Showing help (stand-in server) ---");
                info("/ban <name>  /deop <player>  /gamemode <0|1> <player>  /help  /kick <player>");
                info("/list  /op <player>  /say <message>  /stop"
                        + (pluginLoaded ? "  /showplayerinfo" : ""));
            } else if (cmd.equals("showplayerinfo") && pluginLoaded) {
                writePlayerInfo();
            } else {
                info("Unknown command. Type \"help\" for help.");
            }
        }
        return true;
    }

    // called with lock held
    static void writePlayerInfo() {
        StringBuilder sb = new StringBuilder();
        sb.append(VERSION).append(',').append(players.size()).append(',').append(maxPlayers);
        for (Player p : players.values()) {
            sb.append('|').append(p.name)
              .append(',').append(ops.contains(p.name.toLowerCase(Locale.ROOT)))
              .append(',').append(p.creative ? "creative" : "survival");
        }
        try {
            Path dir = Paths.get("plugins", "mcsgui_manager");
            Files.createDirectories(dir);
            Path tmp = dir.resolve("playerinfo.txt.tmp");
            Files.write(tmp, sb.toString().getBytes(StandardCharsets.UTF_8));
            try {
                Files.move(tmp, dir.resolve("playerinfo.txt"), StandardCopyOption.REPLACE_EXISTING, StandardCopyOption.ATOMIC_MOVE);
            } catch (AtomicMoveNotSupportedException e) {
                Files.move(tmp, dir.resolve("playerinfo.txt"), StandardCopyOption.REPLACE_EXISTING);
            }
        } catch (IOException e) {
            warn("[mcsgui_manager] Could not write playerinfo.txt: " + e);
        }
    }

    // called with lock held; removes the player (once) and closes its connection
    static void disconnect(Player p, String reason) {
        if (players.get(p.name.toLowerCase(Locale.ROOT)) != p) return;
        players.remove(p.name.toLowerCase(Locale.ROOT));
        info(p.name + " lost connection: " + reason);
        info(p.name + " left the game");
        sendAndClose(p.socket, reason);
    }

    static void sendAndClose(Socket s, String reason) {
        try {
            if (reason != null) {
                OutputStream os = s.getOutputStream();
                os.write(("Disconnected: " + reason + "\n").getBytes(StandardCharsets.UTF_8));
                os.flush();
            }
        } catch (IOException ignored) {
        }
        try { s.close(); } catch (IOException ignored) { }
    }

    static void acceptLoop() {
        while (true) {
            final Socket s;
            try {
                s = serverSocket.accept();
            } catch (IOException e) {
                return; // server socket closed: stopping
            }
            Thread t = new Thread(new Runnable() { public void run() { handle(s); } }, "connection");
            t.setDaemon(true);
            t.start();
        }
    }

    static boolean validName(String n) {
        if (n.isEmpty() || n.length() > 16) return false;
        for (int i = 0; i < n.length(); i++) {
            char c = n.charAt(i);
            if (Character.isWhitespace(c) || Character.isISOControl(c) || c == ',' || c == '|') return false;
        }
        return true;
    }

    static void handle(Socket s) {
        String addr = s.getRemoteSocketAddress().toString();
        Player me = null;
        try {
            BufferedReader r = new BufferedReader(new InputStreamReader(s.getInputStream(), StandardCharsets.UTF_8));
            s.setSoTimeout(30000);
            String name = r.readLine();
            if (name == null) { s.close(); return; } // a bare connect/close, e.g. a reachability check
            name = name.replace("\uFEFF", "").trim();
            s.setSoTimeout(0);
            synchronized (lock) {
                String key = name.toLowerCase(Locale.ROOT);
                String refuse = null;
                if (!validName(name)) refuse = "Invalid name";
                else if (bans.contains(key)) refuse = "You are banned from this server!";
                else if (players.containsKey(key)) refuse = "A player with that name is already online";
                else if (players.size() >= maxPlayers) refuse = "The server is full!";
                if (refuse != null) {
                    info("Disconnecting " + name + " (" + addr + "): " + refuse);
                    sendAndClose(s, refuse);
                    return;
                }
                me = new Player(name, s, defaultCreative);
                players.put(key, me);
                info(name + "[" + addr + "] logged in");
                info(name + " joined the game");
            }
            String msg;
            while ((msg = r.readLine()) != null) { // further lines are chat
                msg = msg.trim();
                if (msg.isEmpty()) continue;
                synchronized (lock) {
                    if (players.get(me.name.toLowerCase(Locale.ROOT)) != me) break;
                    info("<" + me.name + "> " + msg);
                }
            }
        } catch (IOException e) {
            // connection reset, timeout or closed by kick/ban/stop
        }
        synchronized (lock) {
            if (me != null) disconnect(me, "Disconnected");
        }
        try { s.close(); } catch (IOException ignored) { }
    }

    static void stop() {
        info("Stopping server");
        synchronized (lock) {
            try { serverSocket.close(); } catch (IOException ignored) { }
            info("Saving players");
            for (Player p : new ArrayList<Player>(players.values())) sendAndClose(p.socket, "Server closed");
            players.clear();
            saveList("ops.txt", ops);
            saveList("banned-players.txt", bans);
        }
        info("Saving worlds");
        out.flush();
        System.exit(0);
    }
}
