// Stand-in for the web services MinecraftServerGUI calls (IP lookup pages and the PubYun / Oray
// dynamic-DNS update addresses). Reached through http_proxy=http://127.0.0.1:PORT, so the host
// part of a request does not matter, only the path. Run: java stubs/web/WebStub.java [PORT]
// An https address comes as CONNECT through the same port and is answered with a self-signed
// certificate that the stand-in makes in its working folder (webstub.p12, webstub.crt to trust).
// (Chinese text is written as unicode escapes so the source compiles the same under any locale.)

import com.sun.net.httpserver.HttpExchange;
import com.sun.net.httpserver.HttpServer;
import com.sun.net.httpserver.HttpsConfigurator;
import com.sun.net.httpserver.HttpsExchange;
import com.sun.net.httpserver.HttpsServer;
import java.io.*;
import java.net.InetAddress;
import java.net.InetSocketAddress;
import java.net.ServerSocket;
import java.net.Socket;
import java.net.URLDecoder;
import java.nio.charset.StandardCharsets;
import java.security.KeyStore;
import java.util.*;
import java.util.concurrent.ConcurrentHashMap;
import java.util.concurrent.Executors;
import javax.net.ssl.KeyManagerFactory;
import javax.net.ssl.SSLContext;

public class WebStub {
    static final String LOCAL = "\u672c\u673a"; // 本机
    static final Map<String, String> records = new ConcurrentHashMap<>(); // hostname -> address
    static PrintStream out;
    static int httpPort, httpsPort;

    public static void main(String[] args) throws Exception {
        out = new PrintStream(new FileOutputStream(FileDescriptor.out), true, "UTF-8");
        int port = args.length > 0 ? Integer.parseInt(args[0]) : 8080;
        httpPort = serve(HttpServer.create(new InetSocketAddress("127.0.0.1", 0), 0));
        HttpsServer tls = HttpsServer.create(new InetSocketAddress("127.0.0.1", 0), 0);
        tls.setHttpsConfigurator(new HttpsConfigurator(tlsContext()));
        httpsPort = serve(tls);
        ServerSocket front = new ServerSocket(port, 50, InetAddress.getByName("127.0.0.1"));
        out.println("[WebStub] listening on 127.0.0.1:" + port);
        while (true) {
            Socket s = front.accept();
            new Thread(() -> relay(s)).start();
        }
    }

    /** Starts a server that answers every path with handle; returns its port. */
    static int serve(HttpServer server) {
        server.createContext("/", WebStub::handle);
        server.setExecutor(Executors.newCachedThreadPool());
        server.start();
        return server.getAddress().getPort();
    }

    /** Key and certificate for the https addresses, made once with the JDK's keytool. */
    static SSLContext tlsContext() throws Exception {
        String pass = "webstub";
        if (!new File("webstub.p12").exists()) {
            String keytool = System.getProperty("java.home") + File.separator + "bin" + File.separator + "keytool";
            run(keytool, "-genkeypair", "-alias", "webstub", "-keyalg", "RSA", "-keysize", "2048", "-validity", "3650",
                    "-dname", "CN=WebStub", "-ext", "SAN=dns:members.3322.org,dns:ddns.oray.com",
                    "-keystore", "webstub.p12", "-storetype", "PKCS12", "-storepass", pass);
            run(keytool, "-exportcert", "-rfc", "-alias", "webstub", "-file", "webstub.crt",
                    "-keystore", "webstub.p12", "-storetype", "PKCS12", "-storepass", pass);
        }
        KeyStore ks = KeyStore.getInstance("PKCS12");
        try (InputStream in = new FileInputStream("webstub.p12")) {
            ks.load(in, pass.toCharArray());
        }
        KeyManagerFactory kmf = KeyManagerFactory.getInstance(KeyManagerFactory.getDefaultAlgorithm());
        kmf.init(ks, pass.toCharArray());
        SSLContext c = SSLContext.getInstance("TLS");
        c.init(kmf.getKeyManagers(), null, null);
        return c;
    }

    static void run(String... cmd) throws Exception {
        if (new ProcessBuilder(cmd).redirectErrorStream(true).redirectOutput(ProcessBuilder.Redirect.DISCARD).start().waitFor() != 0)
            throw new IOException("failed: " + String.join(" ", cmd));
    }

    /** The proxy port: CONNECT (an https address) is tunnelled to the https server, anything else goes to the http server. */
    static void relay(Socket client) {
        try (Socket c = client) {
            InputStream in = c.getInputStream();
            ByteArrayOutputStream head = new ByteArrayOutputStream();
            while (!head.toString("ISO-8859-1").endsWith("\r\n\r\n")) {
                int b = in.read();
                if (b < 0) return;
                head.write(b);
            }
            boolean tunnel = head.toString("ISO-8859-1").startsWith("CONNECT ");
            try (Socket back = new Socket("127.0.0.1", tunnel ? httpsPort : httpPort)) {
                if (tunnel) c.getOutputStream().write("HTTP/1.1 200 Connection established\r\n\r\n".getBytes(StandardCharsets.ISO_8859_1));
                else back.getOutputStream().write(head.toByteArray());
                new Thread(() -> pump(in, back)).start();
                pump(back.getInputStream(), c);
            }
        } catch (IOException ignored) {
            // the caller went away
        }
    }

    static void pump(InputStream in, Socket to) {
        try {
            in.transferTo(to.getOutputStream());
            to.shutdownOutput();
        } catch (IOException ignored) {
            // either side closed
        }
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
        out.println("[WebStub] update " + provider + " host=" + host + " user=" + user + " ip=" + ip
                + (ex instanceof HttpsExchange ? " over https" : " over http"));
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
