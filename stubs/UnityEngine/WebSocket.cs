// Stand-in for .NET's ClientWebSocket (System.Net.WebSockets.Client, which src/Assembly-CSharp.csproj leaves out for
// this one), as the scan-login server's socket: no network. The URL finds a folder through the web map, as for
// UnityWebRequest (none: the connection fails). A message sent prints one line "SEND url message"; the file in that
// folder named as the message's "Type" is the server's answer, received next. With nothing to receive, it waits.
// Disposing a connected socket prints one line "CLOSE url".
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace System.Net.WebSockets
{
    public sealed class ClientWebSocket : IDisposable
    {
        string url, folder;
        byte[] answer;

        public Task ConnectAsync(Uri uri, CancellationToken cancellationToken)
        {
            url = uri.ToString();
            folder = WebMap.Resolve(url);
            return folder == null ? Task.FromException(new WebSocketException("Unable to connect to the remote server")) : Task.CompletedTask;
        }

        public Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken)
        {
            string message = Encoding.UTF8.GetString(buffer);
            Console.WriteLine("SEND " + url + " " + message);
            string file = Path.Combine(folder, JsonDocument.Parse(message).RootElement.GetProperty("Type").GetString());
            if (File.Exists(file)) answer = File.ReadAllBytes(file);
            return Task.CompletedTask;
        }

        public Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
        {
            // The token is ignored, so this task never ends; .NET's ReceiveAsync ends when the
            // token is cancelled.
            if (answer == null) return new TaskCompletionSource<WebSocketReceiveResult>().Task;
            int n = Math.Min(answer.Length, buffer.Count);
            Array.Copy(answer, 0, buffer.Array, buffer.Offset, n);
            answer = null;
            return Task.FromResult(new WebSocketReceiveResult(n, WebSocketMessageType.Text, true));
        }

        public void Dispose()
        {
            if (folder != null) Console.WriteLine("CLOSE " + url);
            folder = null;
        }
    }
}
