// IpcClient: the program's own Java client (IpcClient.jar), written in its plainest working form.
// IpcServerJava starts "java -cp <driver jars>:IpcClient.jar com.Alvovio.DalreLin.IpcClient.Main [logfile]"
// and talks JSON IpcPackets over standard input/output, one object after another:
//   fields Cmd (KeepAlive 0, Command 1, Cancel 2, Exception 3, Shutdown 4, Started 5, Timeout 6, DataSize 7, Ack 8),
//   SessionId, Data, DataType, DataCmd.
// Out: Started once; per Command either a DataSize packet (DataCmd Command), then, after the server's Ack,
// the table {"Columns":[{Name,Type,TypeUnknown}],"Rows":[{"Columns":["v",...]},...]} streamed row by row,
// or an Exception packet whose Data is the JSON text {"Exception":stack,"Message":msg}.
// In: Command (Data = JSON JdbcSettings {Driver,Url,Username,Password,Domain,Operation,Sql}) run through JDBC,
// Ack, Cancel (cancels that session's statement), KeepAlive (ignored), Shutdown (exits).
// A KeepAlive goes out after every answer and once a second, and spaces while an Ack is awaited: the server's reader
// (a StreamReader under a JsonTextReader) waits for more input after a full read, so it only sees the end of what
// was sent once more bytes follow.
package com.Alvovio.DalreLin.IpcClient;

import java.io.*;
import java.nio.charset.StandardCharsets;
import java.sql.*;
import java.util.*;
import java.util.concurrent.*;

public final class Main {
    static final int KEEPALIVE = 0, COMMAND = 1, CANCEL = 2, EXCEPTION = 3, SHUTDOWN = 4, STARTED = 5, DATASIZE = 7, ACK = 8;

    // JdbcDataTableColumn.DataType in the .NET side, by position.
    static final int T_UNKNOWN = 0, T_DATETIME = 3, T_DECIMAL = 4, T_DOUBLE = 5,
            T_INT16 = 7, T_INT32 = 8, T_INT64 = 9, T_SINGLE = 10, T_STRING = 11;

    static final OutputStream out = new BufferedOutputStream(new FileOutputStream(FileDescriptor.out), 1 << 16);
    static final Object outLock = new Object();
    static final Map<Integer, CountDownLatch> acks = new ConcurrentHashMap<>();
    static final Map<Integer, Statement> running = new ConcurrentHashMap<>();
    static final String KEEPALIVE_PACKET = "{\"Cmd\":" + KEEPALIVE + ",\"SessionId\":0}";

    public static void main(String[] args) throws Exception {
        Reader in = new InputStreamReader(System.in, StandardCharsets.UTF_8);
        send("{\"Cmd\":" + STARTED + ",\"SessionId\":0}");
        Thread keepAlive = new Thread(() -> {
            try {
                while (true) {
                    Thread.sleep(1000);
                    send(KEEPALIVE_PACKET);
                }
            } catch (Exception e) {
            }
        });
        keepAlive.setDaemon(true);
        keepAlive.start();
        Json json = new Json(in);
        Object packet;
        while ((packet = json.next()) != null) {
            Map<?, ?> p = (Map<?, ?>) packet;
            int cmd = num(p.get("Cmd"));
            int session = num(p.get("SessionId"));
            if (cmd == COMMAND) {
                String data = (String) p.get("Data");
                new Thread(() -> run(session, data)).start();
            } else if (cmd == ACK) {
                CountDownLatch latch = acks.get(session);
                if (latch != null) latch.countDown();
            } else if (cmd == CANCEL) {
                Statement st = running.get(session);
                if (st != null) {
                    try { st.cancel(); } catch (SQLException e) { }
                }
            } else if (cmd == SHUTDOWN) {
                break;
            }
        }
        System.exit(0);
    }

    static int num(Object o) {
        return o == null ? 0 : ((Number) o).intValue();
    }

    static void run(int session, String data) {
        try {
            Map<?, ?> settings = (Map<?, ?>) new Json(new StringReader(data)).next();
            String driver = (String) settings.get("Driver");
            if (driver != null && !driver.isEmpty()) Class.forName(driver);
            Properties props = new Properties();
            if (settings.get("Username") != null) props.setProperty("user", (String) settings.get("Username"));
            if (settings.get("Password") != null) props.setProperty("password", (String) settings.get("Password"));
            String domain = (String) settings.get("Domain");
            if (domain != null && !domain.isEmpty()) props.setProperty("domain", domain);
            try (Connection con = DriverManager.getConnection((String) settings.get("Url"), props);
                 Statement st = con.createStatement()) {
                running.put(session, st);
                try {
                    if (st.execute((String) settings.get("Sql"))) {
                        try (ResultSet rs = st.getResultSet()) {
                            sendTable(session, rs);
                        }
                    } else {
                        sendTable(session, null);
                    }
                } finally {
                    running.remove(session);
                }
            }
        } catch (Throwable e) {
            StringWriter stack = new StringWriter();
            e.printStackTrace(new PrintWriter(stack));
            String body = "{\"Exception\":" + quote(stack.toString()) + ",\"Message\":" + quote(String.valueOf(e.getMessage())) + "}";
            try {
                send("{\"Cmd\":" + EXCEPTION + ",\"SessionId\":" + session + ",\"Data\":" + quote(body) + ",\"DataType\":null,\"DataCmd\":" + EXCEPTION + "}" + KEEPALIVE_PACKET);
            } catch (IOException io) {
                System.exit(1);
            }
        }
    }

    /** DataSize, wait for the Ack, then the table; a statement without rows sends an empty table. */
    static void sendTable(int session, ResultSet rs) throws Exception {
        ResultSetMetaData md = rs == null ? null : rs.getMetaData();
        int n = md == null ? 0 : md.getColumnCount();
        synchronized (outLock) {
            CountDownLatch latch = new CountDownLatch(1);
            acks.put(session, latch);
            try {
                send("{\"Cmd\":" + DATASIZE + ",\"SessionId\":" + session + ",\"Data\":\"\",\"DataType\":null,\"DataCmd\":" + COMMAND + "}");
                // Nothing but whitespace may come between DataSize and the table, so the waiting
                // server reader is nudged with spaces.
                while (!latch.await(1, TimeUnit.SECONDS)) send(" ");
            } finally {
                acks.remove(session);
            }
            StringBuilder sb = new StringBuilder("{\"Columns\":[");
            for (int i = 1; i <= n; i++) {
                int type = type(md.getColumnType(i));
                if (i > 1) sb.append(',');
                sb.append("{\"Name\":").append(quote(md.getColumnLabel(i))).append(",\"Type\":").append(type)
                  .append(",\"TypeUnknown\":").append(type == T_UNKNOWN ? quote(md.getColumnTypeName(i)) : "null").append('}');
            }
            sb.append("],\"Rows\":[");
            write(sb);
            int rows = 0;
            try {
                while (rs != null && rs.next()) {
                    sb.setLength(0);
                    if (rows > 0) sb.append(',');
                    sb.append("{\"Columns\":[");
                    for (int i = 1; i <= n; i++) {
                        if (i > 1) sb.append(',');
                        String v = rs.getString(i);
                        sb.append(v == null ? "null" : quote(v));
                    }
                    sb.append("]}");
                    write(sb);
                    if (++rows % 100 == 0) out.flush();
                }
            } finally {
                // The table is closed even when reading fails, so the stream stays readable.
                sb.setLength(0);
                write(sb.append("]}").append(KEEPALIVE_PACKET));
                out.flush();
            }
        }
    }

    static int type(int sqlType) {
        switch (sqlType) {
            case Types.TINYINT: case Types.SMALLINT: return T_INT16;
            case Types.INTEGER: return T_INT32;
            case Types.BIGINT: return T_INT64;
            case Types.DECIMAL: case Types.NUMERIC: return T_DECIMAL;
            case Types.FLOAT: case Types.DOUBLE: return T_DOUBLE;
            case Types.REAL: return T_SINGLE;
            case Types.DATE: case Types.TIME: case Types.TIMESTAMP: return T_DATETIME;
            case Types.CHAR: case Types.VARCHAR: case Types.LONGVARCHAR: case Types.NCHAR: case Types.NVARCHAR:
            case Types.LONGNVARCHAR: case Types.CLOB: case Types.NCLOB: case Types.BIT: case Types.BOOLEAN: return T_STRING;
            default: return T_UNKNOWN;
        }
    }

    static void send(String packet) throws IOException {
        synchronized (outLock) {
            out.write(packet.getBytes(StandardCharsets.US_ASCII));
            out.flush();
        }
    }

    static void write(CharSequence s) throws IOException {
        out.write(s.toString().getBytes(StandardCharsets.US_ASCII));
    }

    /** A JSON string; everything outside printable ASCII is escaped, so the output is plain ASCII. */
    static String quote(String s) {
        if (s == null) return "null";
        StringBuilder sb = new StringBuilder(s.length() + 2).append('"');
        for (char c : s.toCharArray()) {
            if (c == '"' || c == '\\') sb.append('\\').append(c);
            else if (c < 0x20 || c > 0x7e) sb.append(String.format("\\u%04x", (int) c));
            else sb.append(c);
        }
        return sb.append('"').toString();
    }

    /** Reads JSON values one after another from a stream: objects as Map, arrays as List, numbers as Double. */
    static final class Json {
        private final PushbackReader r;

        Json(Reader reader) { r = new PushbackReader(reader, 1); }

        /** The next value, or null at the end of the stream. */
        Object next() throws IOException {
            int c = skip();
            if (c < 0) return null;
            r.unread(c);
            return value();
        }

        private int skip() throws IOException {
            int c;
            do { c = r.read(); } while (c >= 0 && Character.isWhitespace(c));
            return c;
        }

        private Object value() throws IOException {
            int c = skip();
            switch (c) {
                case '{': {
                    Map<String, Object> m = new LinkedHashMap<>();
                    c = skip();
                    if (c == '}') return m;
                    r.unread(c);
                    do {
                        skip();
                        String key = string();
                        skip();
                        m.put(key, value());
                        c = skip();
                    } while (c == ',');
                    return m;
                }
                case '[': {
                    List<Object> l = new ArrayList<>();
                    c = skip();
                    if (c == ']') return l;
                    r.unread(c);
                    do {
                        l.add(value());
                        c = skip();
                    } while (c == ',');
                    return l;
                }
                case '"':
                    return string();
                case 't': r.skip(3); return Boolean.TRUE;
                case 'f': r.skip(4); return Boolean.FALSE;
                case 'n': r.skip(3); return null;
                case -1: throw new EOFException();
                default: {
                    StringBuilder sb = new StringBuilder();
                    while (c >= 0 && "+-0123456789.eE".indexOf(c) >= 0) {
                        sb.append((char) c);
                        c = r.read();
                    }
                    if (c >= 0) r.unread(c);
                    return Double.valueOf(sb.toString());
                }
            }
        }

        /** The rest of a string whose opening quote was read. */
        private String string() throws IOException {
            StringBuilder sb = new StringBuilder();
            for (int c = r.read(); c != '"'; c = r.read()) {
                if (c < 0) throw new EOFException();
                if (c == '\\') {
                    c = r.read();
                    switch (c) {
                        case 'n': sb.append('\n'); break;
                        case 'r': sb.append('\r'); break;
                        case 't': sb.append('\t'); break;
                        case 'b': sb.append('\b'); break;
                        case 'f': sb.append('\f'); break;
                        case 'u': {
                            char[] hex = new char[4];
                            for (int i = 0; i < 4; i++) hex[i] = (char) r.read();
                            sb.append((char) Integer.parseInt(new String(hex), 16));
                            break;
                        }
                        default: sb.append((char) c);
                    }
                } else {
                    sb.append((char) c);
                }
            }
            return sb.toString();
        }
    }
}
