// Stand-in for the web services MinecraftServerGUI calls (IP lookup pages and the PubYun / Oray
// dynamic-DNS update addresses). Reached through http_proxy=http://127.0.0.1:PORT, so the host
// part of a request does not matter, only the path. Run: java stubs/web/WebStub.java [PORT]
// (Chinese text is written as unicode escapes so the source compiles the same under any locale.)

import com.sun.net.httpserver.HttpExchange;
import com.sun.net.httpserver.HttpServer;
import java.io.*;
import java.net.InetSocketAddress;
import java.net.URLDecoder;
import java.nio.charset.StandardCharsets;
import java.util.*;
import java.util.concurrent.ConcurrentHashMap;
import java.util.concurrent.Executors;

public class WebStub {
    static final String LOCAL = "\u672c\u673a"; // 本机
    static final Map<String, String> records = new ConcurrentHashMap<>(); // hostname -> address
    static PrintStream out;

    public static void main(String[] args) throws Exception {
        out = new PrintStream(new FileOutputStream(FileDescriptor.out), true, "UTF-8");
        int port = args.length > 0 ? Integer.parseInt(args[0]) : 8080;
        HttpServer server = HttpServer.create(new InetSocketAddress("127.0.0.1", port), 0);
        server.createContext("/", WebStub::handle);
        server.setExecutor(Executors.newCachedThreadPool());
        server.start();
        out.println("[WebStub] listening on 127.0.0.1:" + port);
    }

    static void handle(HttpExchange ex) throws IOException {
        try {
            // In proxy form the request line holds an absolute URI; getPath() is just the path.
            String path = ex.getRequestURI().getPath();
            if (path == null) path = "";
            String caller = ex.getRemoteAddress().getAddress().getHostAddress();
            if (path.endsWith("getip.aspx")) {
                send(ex, 200, "text/plain", "({ip:'" + caller + "',address:'" + LOCAL + "'})");
            } else if (path.endsWith("ShowIP.php")) {
                send(ex, 200, "text/plain", caller);
            } else if (path.endsWith("ic.asp")) {
                send(ex, 200, "text/html", "<html><head><meta charset=\"utf-8\"><title>IP</title></head><body>"
                        + "<center>\u60a8\u7684IP\u662f\uff1a[" + caller + "] \u6765\u81ea\uff1a" + LOCAL
                        + "</center></body></html>");
            } else if (path.equals("/dyndns/update")) {
                send(ex, 200, "text/plain", update(ex, "PubYun", caller));
            } else if (path.equals("/ph/update")) {
                send(ex, 200, "text/plain", update(ex, "Oray", caller));
            } else {
                send(ex, 404, "text/plain", "404 not found");
            }
        } finally {
            ex.close();
        }
    }

    static String update(HttpExchange ex, String provider, String caller) {
        String user = "", pass = "";
        String auth = ex.getRequestHeaders().getFirst("Authorization");
        if (auth != null && auth.regionMatches(true, 0, "Basic ", 0, 6)) {
            try {
                String cred = new String(Base64.getDecoder().decode(auth.substring(6).trim()), StandardCharsets.UTF_8);
                int colon = cred.indexOf(':');
                if (colon >= 0) { user = cred.substring(0, colon); pass = cred.substring(colon + 1); }
            } catch (IllegalArgumentException ignored) {
                // bad base64: treated as missing credentials
            }
        }
        if (user.isEmpty() || pass.isEmpty()) return "badauth";
        Map<String, String> q = query(ex.getRequestURI().getRawQuery());
        String host = q.getOrDefault("hostname", "").trim();
        if (host.isEmpty()) return "nohost";
        String ip = q.getOrDefault("myip", "").trim();
        if (ip.isEmpty()) ip = caller;
        records.put(host, ip);
        out.println("[WebStub] update " + provider + " host=" + host + " user=" + user + " ip=" + ip);
        return "good " + ip;
    }

    static Map<String, String> query(String raw) {
        Map<String, String> m = new HashMap<>();
        if (raw == null) return m;
        for (String pair : raw.split("&")) {
            int eq = pair.indexOf('=');
            String k = eq < 0 ? pair : pair.substring(0, eq);
            String v = eq < 0 ? "" : pair.substring(eq + 1);
            try {
                m.putIfAbsent(URLDecoder.decode(k, "UTF-8"), URLDecoder.decode(v, "UTF-8"));
            } catch (UnsupportedEncodingException | IllegalArgumentException ignored) {
                // skip malformed parameter
            }
        }
        return m;
    }

    static void send(HttpExchange ex, int code, String type, String body) throws IOException {
        byte[] b = body.getBytes(StandardCharsets.UTF_8);
        ex.getResponseHeaders().set("Content-Type", type + "; charset=utf-8");
        ex.sendResponseHeaders(code, b.length);
        try (OutputStream os = ex.getResponseBody()) {
            os.write(b);
        }
    }
}
