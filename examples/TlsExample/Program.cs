// The library's use in short: a TlsServerSocket on 127.0.0.1 with a self-signed certificate made
// here, a TlsClientSocket that talks to it (logging to the console), and a page fetched through
// WebRequest.Create/HttpResponse from a local HttpListener.
// With the arguments "host port" the TLS client connects to that server instead.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

Trace.Listeners.Add(new ConsoleTraceListener());

if (args.Length == 2)
{
	Fetch(args[0], int.Parse(args[1]), false);
	return;
}

// the TLS server: a self-signed certificate with its key, one request answered
using RSA key = RSA.Create(2048);
CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
using X509Certificate2 x509 = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
CertificateChain chain = new CertificateChain();
chain.Add(new Certificate(x509.Export(X509ContentType.Pfx)));

TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
listener.Start();
Task server = Task.Run(() =>
{
	using (TlsServerSocket tls = new TlsServerSocket(listener.AcceptSocket()))
	{
		tls.Parameters.Certificate = chain;
		tls.Negotiate();
		tls.Receive(new byte[4096], 0, 4096);
		byte[] page = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\n\r\nHello from TlsServerSocket\r\n");
		tls.Send(page, 0, page.Length);
		tls.Close();
	}
});
Fetch("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, true);
server.Wait();
listener.Stop();

// the HTTP client: WebRequest.Create gives the library's HttpRequest once the creator is registered
using (HttpListener http = new HttpListener())
{
	int port = ((IPEndPoint)listener.LocalEndpoint).Port + 1;
	http.Prefixes.Add("http://127.0.0.1:" + port + "/");
	http.Start();
	Task answer = http.GetContextAsync().ContinueWith(t =>
	{
		byte[] body = Encoding.ASCII.GetBytes("Hello from HttpListener");
		t.Result.Response.OutputStream.Write(body, 0, body.Length);
		t.Result.Response.Close();
	});
	new HttpRequestCreator().Register();
	using (HttpResponse response = (HttpResponse)WebRequest.Create("http://127.0.0.1:" + port + "/").GetResponse())
	using (StreamReader reader = new StreamReader(response.GetResponseStream()))
	{
		Console.WriteLine("HTTP status: {0} {1}", (int)response.StatusCode, response.StatusDescription);
		Console.WriteLine("HTTP body: {0}", reader.ReadToEnd());
	}
	answer.Wait();
}

// connects a TLS client, sends a GET and prints the agreed cipher and the answer
static void Fetch(string host, int port, bool acceptSelfSigned)
{
	using (TlsClientSocket tls = new TlsClientSocket())
	{
		tls.LogWriter = new TraceLogWriter(LogLevel.Info);
		tls.Parameters.CommonName = host == "127.0.0.1" ? "localhost" : host;
		if (acceptSelfSigned)
		{
			tls.ValidatingCertificate += (sender, e) => e.Accept();
		}
		tls.Connect(host, port);
		tls.Negotiate();
		Console.WriteLine("TLS cipher: {0}", tls.Cipher);
		byte[] get = Encoding.ASCII.GetBytes("GET / HTTP/1.0\r\nHost: " + host + "\r\n\r\n");
		tls.Send(get, 0, get.Length);
		MemoryStream received = new MemoryStream();
		byte[] buffer = new byte[4096];
		int n;
		while ((n = tls.Receive(buffer, 0, buffer.Length)) > 0)
		{
			received.Write(buffer, 0, n);
		}
		Console.WriteLine("TLS answer: {0}", Encoding.ASCII.GetString(received.ToArray()).Split('\n')[0].TrimEnd());
		tls.Close();
	}
}
