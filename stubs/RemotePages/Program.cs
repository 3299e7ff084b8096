// Stand-in for the remote sites that the import (WriteTrainData.UpdateTrainInfo) and the ticket
// collector (fubu.piaocaiji) fetch pages from; they can't be reached from here. It answers on
// 127.0.0.1 as an HTTP proxy and as a plain server: a request for http://host/path?query is
// answered with the bytes of the file <folder>/host/path?query, as a test or a user saved it
// there, or with 404. The site's and the tests' config point .NET's default proxy at it.
//
// Usage: RemotePages <port> <folder>
using System.Net;
using System.Net.Sockets;
using System.Text;

int port = int.Parse(args[0]);
string folder = Path.GetFullPath(args[1]);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
listener.Start();
Console.WriteLine("remote pages stand-in on 127.0.0.1:" + port + ", serving " + folder);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    using (client)
    using (var stream = client.GetStream())
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        string[] request = (reader.ReadLine() ?? "").Split(' ');
        string host = "", line;
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
        if (request.Length < 2) return;
        var uri = request[1].StartsWith("http://") ? new Uri(request[1]) : new Uri("http://" + host + request[1]);
        string file = Path.GetFullPath(Path.Combine(folder, uri.Host + uri.AbsolutePath + uri.Query));
        bool found = file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file);
        byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
        string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n";
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(body);
    }
}
