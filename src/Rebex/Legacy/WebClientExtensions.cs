/*
 * Wraps each task-returning transfer operation of the aliased WebClient in the Begin/End
 * asynchronous pattern. Every Begin method reads the calling thread's SynchronizationContext and
 * passes it, with the caller's arguments, to the matching task method. It then gives the resulting
 * task, the callback and the state to AsyncTask.ToAsyncResult, and returns that IAsyncResult.
 * Every End method passes the IAsyncResult to AsyncTask.ExtractResult, using the same result type
 * as the task its Begin methods create. The WebClient alias is required because System.Net, also
 * imported, has its own WebClient, and without the alias every signature here would be ambiguous.
 * The class keeps no state, so each call carries everything it needs.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using Rebex.Net;
using HttpLib;
using WebClient = Rebex.Net.WebClient;

namespace Rebex.Legacy
{
	/// <summary>
	/// Provides extension methods for the <see cref="WebClient"/> class.
	/// </summary>
	public static class WebClientExtensions
	{
		/// <summary>
		/// Begins an asynchronous operation to open a readable stream for the data that is downloaded from the given URI. This stream has to be properly closed after reading the data.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenRead(this WebClient instance, string uri, AsyncCallback callback, object state)
		{
			// SynchronizationContext.Current is read here, on the thread that calls Begin. The
			// property is per-thread and is null on a thread with no installed context, so reading
			// it anywhere else could give a different value. The string uri binds to the string
			// overload of OpenReadTaskAsync.
			Task<Stream> task = instance.OpenReadTaskAsync(uri, SynchronizationContext.Current);
			// The task is created before it is wrapped, so an exception that OpenReadTaskAsync
			// throws synchronously leaves BeginOpenRead directly. The returned IAsyncResult is the
			// handle the caller keeps and later passes to EndOpenRead.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends a asynchronous operation to open a readable stream for the data that is downloaded from the given URI. This stream has to be properly closed after reading the data.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous open read request.</param>
		/// <returns>A readable stream for the data that is downloaded from the given URI.</returns>
		public static Stream EndOpenRead(this WebClient instance, IAsyncResult asyncResult)
		{
			// The Stream type argument matches the Task<Stream> created by both BeginOpenRead
			// overloads, so one End method serves the string and Uri forms. Its body is identical
			// to EndOpenWrite, which also extracts a Stream.
			return AsyncTask.ExtractResult<Stream>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to open a readable stream for the data that is downloaded from the given URI. This stream has to be properly closed after reading the data.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenRead(this WebClient instance, Uri uri, AsyncCallback callback, object state)
		{
			// This matches the string form, except that the Uri argument makes the compiler pick
			// the Uri overload of OpenReadTaskAsync. The context is still captured on the calling
			// thread.
			Task<Stream> task = instance.OpenReadTaskAsync(uri, SynchronizationContext.Current);
			// The Task<Stream> is wrapped with the caller's callback and state. EndOpenRead later
			// unpacks the result using the same Stream type argument.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to get headers sent by the host referenced by the given URI in response to a protocol method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to request.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginGetHeaders(this WebClient instance, string uri, AsyncCallback callback, object state)
		{
			// GetHeadersTaskAsync yields a Task<WebHeaderCollection>. The current context is read
			// once, at call time, and travels with the request just as in the open-read methods.
			Task<WebHeaderCollection> task = instance.GetHeadersTaskAsync(uri, SynchronizationContext.Current);
			// The arguments go to ToAsyncResult in the order callback, state, then task, which
			// every Begin method in this class follows.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Returns headers sent by the host referenced by the given URI in response to a protocol method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="WebHeaderCollection"/> containing the headers associated with the response.</returns>
		public static WebHeaderCollection EndGetHeaders(this WebClient instance, IAsyncResult asyncResult)
		{
			// WebHeaderCollection must equal the result type of the task created in both
			// BeginGetHeaders overloads. No other Begin method in this class produces a task of
			// this type.
			return AsyncTask.ExtractResult<WebHeaderCollection>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to get headers sent by the host referenced by the given URI in response to a protocol method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to request.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginGetHeaders(this WebClient instance, Uri uri, AsyncCallback callback, object state)
		{
			// The Uri argument binds to the Uri overload of GetHeadersTaskAsync. Everything else
			// matches the string form above, including the Task<WebHeaderCollection> result type.
			Task<WebHeaderCollection> task = instance.GetHeadersTaskAsync(uri, SynchronizationContext.Current);
			// The wrapper is returned at once, and the headers are read later by calling
			// EndGetHeaders with this same IAsyncResult.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a byte array.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadData(this WebClient instance, string uri, AsyncCallback callback, object state)
		{
			// The task method is DownloadTaskAsync, not one named after DownloadData. Its
			// Task<byte[]> holds the response body and fixes the type that EndDownloadData
			// extracts.
			Task<byte[]> task = instance.DownloadTaskAsync(uri, SynchronizationContext.Current);
			// The wrapper links the byte[] task to the caller's callback and state. Any End method
			// that extracts byte[] has the same body as EndDownloadData.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to download data as a byte array.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="Byte">Byte</see> array containing the body of the response as returned by the host specified in the <paramref name="uri">uri</paramref> parameter of the <see cref="DownloadData(string)">DownloadData</see> method.</returns>
		public static byte[] EndDownloadData(this WebClient instance, IAsyncResult asyncResult)
		{
			// The byte[] type argument matches DownloadTaskAsync's task. EndUploadData,
			// EndUploadFile and EndUploadValues have identical bodies, so the type argument alone
			// does not tie the result to a download.
			return AsyncTask.ExtractResult<byte[]>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a byte array.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadData(this WebClient instance, Uri uri, AsyncCallback callback, object state)
		{
			// A Uri argument selects the Uri overload of DownloadTaskAsync. For example, a caller
			// holding a System.Uri ends up here, while a caller holding a plain string reaches the
			// overload above, and both produce Task<byte[]>.
			Task<byte[]> task = instance.DownloadTaskAsync(uri, SynchronizationContext.Current);
			// The IAsyncResult returned here is what EndDownloadData expects, exactly as with the
			// string-uri overload.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a <see cref="String">String</see>.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadString(this WebClient instance, string uri, AsyncCallback callback, object state)
		{
			// DownloadStringTaskAsync produces a Task<string>, so the body arrives as text rather
			// than bytes. The context is captured on the calling thread before the request is
			// issued.
			Task<string> task = instance.DownloadStringTaskAsync(uri, SynchronizationContext.Current);
			// The Task<string> is wrapped so that EndDownloadString can extract it later with the
			// string type argument.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to download a request as a <see cref="String">String</see>.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="String">String</see> Object containing the body of the response as returned by the host specified in the <paramref name="uri">uri</paramref> parameter of the <see cref="DownloadString(string)">DownloadString</see> method.</returns>
		public static string EndDownloadString(this WebClient instance, IAsyncResult asyncResult)
		{
			// The string type argument matches the Task<string> created by both
			// BeginDownloadString overloads. EndUploadString has the same body and also extracts a
			// string.
			return AsyncTask.ExtractResult<string>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a <see cref="String">String</see>.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadString(this WebClient instance, Uri uri, AsyncCallback callback, object state)
		{
			// The Uri overload of DownloadStringTaskAsync is chosen here by the argument type. The
			// result type is still Task<string>.
			Task<string> task = instance.DownloadStringTaskAsync(uri, SynchronizationContext.Current);
			// This returns the same kind of wrapper as the string-uri form, so EndDownloadString
			// handles results from either overload.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a file.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="filePath">The local file to be used to contain the downloaded resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadFile(this WebClient instance, string uri, string filePath, AsyncCallback callback, object state)
		{
			// DownloadFileTaskAsync returns a plain Task with no result value, because the content
			// is written to filePath. The filePath argument is passed through exactly as the
			// caller gave it.
			Task task = instance.DownloadFileTaskAsync(uri, filePath, SynchronizationContext.Current);
			// A non-generic Task is wrapped here, unlike the other Begin methods. This is why
			// EndDownloadFile uses the non-generic ExtractResult.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to download data to a local file.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		public static void EndDownloadFile(this WebClient instance, IAsyncResult asyncResult)
		{
			// The download task carries no value, so the non-generic ExtractResult is called and
			// its outcome is not returned. The file written at filePath is the result of the
			// operation.
			AsyncTask.ExtractResult(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to download the resource with the specified URI as a file.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="filePath">The local file to be used to contain the downloaded resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginDownloadFile(this WebClient instance, Uri uri, string filePath, AsyncCallback callback, object state)
		{
			// The Uri overload of DownloadFileTaskAsync is chosen by the argument type. It takes
			// the same filePath and captured context as the string form.
			Task task = instance.DownloadFileTaskAsync(uri, filePath, SynchronizationContext.Current);
			// The wrapped plain Task is later passed to EndDownloadFile, which expects no result
			// value.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to return a writable stream for sending data to a server.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenWrite(this WebClient instance, string uri, AsyncCallback callback, object state)
		{
			// OpenWriteTaskAsync without a method argument is used here. Its Task<Stream> yields
			// the writable stream that the caller fills after EndOpenWrite returns it.
			Task<Stream> task = instance.OpenWriteTaskAsync(uri, SynchronizationContext.Current);
			// The Task<Stream> is wrapped with callback and state. All four BeginOpenWrite
			// overloads produce results that EndOpenWrite unpacks the same way.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to open a stream for writing data to the resource.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A writable stream used to send data to the server.</returns>
		public static Stream EndOpenWrite(this WebClient instance, IAsyncResult asyncResult)
		{
			// The Stream type argument matches the Task<Stream> from every BeginOpenWrite
			// overload. The stream is handed to the caller, who must write to it and close it.
			return AsyncTask.ExtractResult<Stream>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to return a writable stream for sending data to a server.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenWrite(this WebClient instance, Uri uri, AsyncCallback callback, object state)
		{
			// This is the Uri form of the method-less open-write call. The argument type alone
			// selects the Uri overload of OpenWriteTaskAsync.
			Task<Stream> task = instance.OpenWriteTaskAsync(uri, SynchronizationContext.Current);
			// This returns the wrapper for the Uri-based open-write task, which is paired with
			// EndOpenWrite like the other overloads.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to return a writable stream for sending data to a server.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to upload the data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenWrite(this WebClient instance, string uri, string method, AsyncCallback callback, object state)
		{
			// The method string is passed to the three-argument OpenWriteTaskAsync overload
			// alongside the uri and context. For example, passing "PUT" here gives a stream for a
			// PUT upload instead of the default method.
			Task<Stream> task = instance.OpenWriteTaskAsync(uri, method, SynchronizationContext.Current);
			// The result type is still Task<Stream>, so choosing a method does not change which
			// End method applies.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to return a writable stream for sending data to a server.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to upload the data.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginOpenWrite(this WebClient instance, Uri uri, string method, AsyncCallback callback, object state)
		{
			// This combines a Uri target with an explicit method. The compiler binds to the
			// Uri-and-method overload of OpenWriteTaskAsync.
			Task<Stream> task = instance.OpenWriteTaskAsync(uri, method, SynchronizationContext.Current);
			// The wrapped Task<Stream> goes back to the caller, and EndOpenWrite extracts the
			// writable stream from it.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a data buffer to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="data">The data buffer to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadData(this WebClient instance, string uri, byte[] data, AsyncCallback callback, object state)
		{
			// UploadTaskAsync is chosen with a byte[] data argument, which selects its byte[]
			// overload rather than the NameValueCollection one used by BeginUploadValues. The
			// result is a Task<byte[]> holding the server's response.
			Task<byte[]> task = instance.UploadTaskAsync(uri, data, SynchronizationContext.Current);
			// The IAsyncResult returned here is later passed to EndUploadData, which extracts the
			// byte[] response.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to upload a data buffer.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="Byte">Byte</see> array containing the body of the response as returned by the host specified in the <paramref name="uri">uri</paramref> parameter of the <see cref="UploadData(String, byte[])">UploadData</see> method.</returns>
		public static byte[] EndUploadData(this WebClient instance, IAsyncResult asyncResult)
		{
			// The byte[] type argument matches the Task<byte[]> from all four BeginUploadData
			// overloads. The returned array is the server's response body, not the data that was
			// sent.
			return AsyncTask.ExtractResult<byte[]>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a data buffer to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="data">The data buffer to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadData(this WebClient instance, Uri uri, byte[] data, AsyncCallback callback, object state)
		{
			// The Uri argument together with byte[] data selects the Uri-and-bytes overload of
			// UploadTaskAsync. The context is captured just as in the string form.
			Task<byte[]> task = instance.UploadTaskAsync(uri, data, SynchronizationContext.Current);
			// The Task<byte[]> is wrapped with the caller's callback and state for EndUploadData.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a data buffer to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to send the data to the resource.</param>
		/// <param name="data">The data buffer to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadData(this WebClient instance, string uri, string method, byte[] data, AsyncCallback callback, object state)
		{
			// With a method string, the four-argument UploadTaskAsync overload is used. For
			// example, BeginUploadData(client, uri, "PUT", bytes, cb, null) arrives here, and its
			// byte[] reply is later read by EndUploadData.
			Task<byte[]> task = instance.UploadTaskAsync(uri, method, data, SynchronizationContext.Current);
			// This is the same wrapping as the method-less forms, so the End method stays
			// EndUploadData.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a data buffer to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to send the data to the resource.</param>
		/// <param name="data">The data buffer to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadData(this WebClient instance, Uri uri, string method, byte[] data, AsyncCallback callback, object state)
		{
			// The Uri, method and byte[] arguments pick the matching UploadTaskAsync overload.
			// This is the most explicit of the four upload-data forms.
			Task<byte[]> task = instance.UploadTaskAsync(uri, method, data, SynchronizationContext.Current);
			// This returns the wrapper for the Uri-and-method upload, paired with EndUploadData.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a string to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="data">The string to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadString(this WebClient instance, string uri, string data, AsyncCallback callback, object state)
		{
			// UploadStringTaskAsync takes string data and returns Task<string>, so the server's
			// reply comes back as text.
			Task<string> task = instance.UploadStringTaskAsync(uri, data, SynchronizationContext.Current);
			// The Task<string> is wrapped so that EndUploadString can extract the reply with the
			// string type argument.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to upload a string.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="String">string</see> containing the response sent by the server.</returns>
		public static string EndUploadString(this WebClient instance, IAsyncResult asyncResult)
		{
			// The string type argument matches the Task<string> created by all four
			// BeginUploadString overloads. EndDownloadString has the same body.
			return AsyncTask.ExtractResult<string>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a string to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="data">The string to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadString(this WebClient instance, Uri uri, string data, AsyncCallback callback, object state)
		{
			// The Uri overload of UploadStringTaskAsync is selected by the argument type. The data
			// string and captured context are passed as in the string form.
			Task<string> task = instance.UploadStringTaskAsync(uri, data, SynchronizationContext.Current);
			// The wrapper for the Uri-based string upload is returned and later ended by
			// EndUploadString.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a string to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to send the data to the resource.</param>
		/// <param name="data">The string to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadString(this WebClient instance, string uri, string method, string data, AsyncCallback callback, object state)
		{
			// The method string routes to the three-argument UploadStringTaskAsync. For example,
			// BeginUploadString(client, uri, "POST", "a=1", cb, null) arrives here, and
			// EndUploadString later returns the server's reply as a string.
			Task<string> task = instance.UploadStringTaskAsync(uri, method, data, SynchronizationContext.Current);
			// The result type is unchanged by the method argument, so EndUploadString still
			// applies.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a string to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the data is to be sent.</param>
		/// <param name="method">The method used to send the data to the resource.</param>
		/// <param name="data">The string to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadString(this WebClient instance, Uri uri, string method, string data, AsyncCallback callback, object state)
		{
			// The Uri, method and data arguments select the fullest UploadStringTaskAsync
			// overload. The context is read on the calling thread as everywhere else.
			Task<string> task = instance.UploadStringTaskAsync(uri, method, data, SynchronizationContext.Current);
			// This returns the wrapped Task<string> for EndUploadString.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a file to a resource at a URI as an asynchronous operation.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the file is to be sent.</param>
		/// <param name="filePath">The file to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadFile(this WebClient instance, string uri, string filePath, AsyncCallback callback, object state)
		{
			// UploadFileTaskAsync sends the file named by filePath and yields Task<byte[]> with
			// the server's response. Unlike the download direction, this task has a result.
			Task<byte[]> task = instance.UploadFileTaskAsync(uri, filePath, SynchronizationContext.Current);
			// A Task<byte[]> is wrapped here, whereas BeginDownloadFile wraps a plain Task, so the
			// two file methods pair with End methods of different shapes.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous file upload operation.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="Byte">Byte</see> array containing the body of the response as returned by the host specified in the <paramref name="uri">uri</paramref> parameter of the <see cref="UploadData(String, byte[])">UploadData</see> method.</returns>
		public static byte[] EndUploadFile(this WebClient instance, IAsyncResult asyncResult)
		{
			// The byte[] type argument matches UploadFileTaskAsync's task. Its body is the same as
			// EndUploadData and EndUploadValues.
			return AsyncTask.ExtractResult<byte[]>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a file to a resource at a URI as an asynchronous operation.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the file is to be sent.</param>
		/// <param name="filePath">The file to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadFile(this WebClient instance, Uri uri, string filePath, AsyncCallback callback, object state)
		{
			// The Uri overload of UploadFileTaskAsync is picked by the argument type. The same
			// filePath and context are passed as in the string form.
			Task<byte[]> task = instance.UploadFileTaskAsync(uri, filePath, SynchronizationContext.Current);
			// The wrapped Task<byte[]> is returned for EndUploadFile.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a file to a resource at a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the file is to be sent.</param>
		/// <param name="method">The method used to send the file to the resource.</param>
		/// <param name="filePath">The file to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadFile(this WebClient instance, string uri, string method, string filePath, AsyncCallback callback, object state)
		{
			// Supplying a method string selects the three-argument UploadFileTaskAsync, for
			// example to send the file with "PUT" instead of the default method.
			Task<byte[]> task = instance.UploadFileTaskAsync(uri, method, filePath, SynchronizationContext.Current);
			// The result type stays Task<byte[]>, so EndUploadFile handles this overload too.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a file to a resource at a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the file is to be sent.</param>
		/// <param name="method">The method used to send the file to the resource.</param>
		/// <param name="filePath">The file to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadFile(this WebClient instance, Uri uri, string method, string filePath, AsyncCallback callback, object state)
		{
			// The Uri, method and filePath arguments bind to the fullest UploadFileTaskAsync
			// overload.
			Task<byte[]> task = instance.UploadFileTaskAsync(uri, method, filePath, SynchronizationContext.Current);
			// This returns the wrapper for the Uri-and-method file upload, which is ended by
			// EndUploadFile.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a name/value collection to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the collection is to be sent.</param>
		/// <param name="values">The <see cref="NameValueCollection"/> to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadValues(this WebClient instance, string uri, NameValueCollection values, AsyncCallback callback, object state)
		{
			// Passing a NameValueCollection makes the compiler choose the values overload of
			// UploadTaskAsync rather than the byte[] one used by BeginUploadData. Both overloads
			// return Task<byte[]>.
			Task<byte[]> task = instance.UploadTaskAsync(uri, values, SynchronizationContext.Current);
			// The Task<byte[]> is wrapped with callback and state, and EndUploadValues extracts
			// the response later.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Ends an asynchronous operation to send a name/value collection and upload it to a resource identified by a URI.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="asyncResult">The <see cref="IAsyncResult"/> that references the asynchronous request.</param>
		/// <returns>A <see cref="Byte">byte</see> array containing the response sent by the server.</returns>
		public static byte[] EndUploadValues(this WebClient instance, IAsyncResult asyncResult)
		{
			// EndUploadData, EndUploadFile and EndDownloadData share this body, and all four
			// extract byte[]. The type argument alone therefore does not tie the result to
			// BeginUploadValues.
			return AsyncTask.ExtractResult<byte[]>(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a name/value collection to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the collection is to be sent.</param>
		/// <param name="values">The <see cref="NameValueCollection"/> to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadValues(this WebClient instance, Uri uri, NameValueCollection values, AsyncCallback callback, object state)
		{
			// The Uri argument together with the collection selects the Uri-and-values overload of
			// UploadTaskAsync.
			Task<byte[]> task = instance.UploadTaskAsync(uri, values, SynchronizationContext.Current);
			// This returns the wrapper for the Uri-based values upload, paired with
			// EndUploadValues.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a name/value collection to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the collection is to be sent.</param>
		/// <param name="method">The method used to send the <see cref="NameValueCollection"/> to the resource.</param>
		/// <param name="values">The <see cref="NameValueCollection"/> to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadValues(this WebClient instance, string uri, string method, NameValueCollection values, AsyncCallback callback, object state)
		{
			// The method string and the collection route to the four-argument UploadTaskAsync
			// values overload. The result is still the server's response as Task<byte[]>.
			Task<byte[]> task = instance.UploadTaskAsync(uri, method, values, SynchronizationContext.Current);
			// The method argument does not change the result type, so EndUploadValues still
			// applies.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload a name/value collection to a URI as an asynchronous operation using the specified method.
		/// </summary>
		/// <param name="instance">The extended instance of the class that implements the <see cref="WebClient"/> class.</param>
		/// <param name="uri">The URI to which the collection is to be sent.</param>
		/// <param name="method">The method used to send the <see cref="NameValueCollection"/> to the resource.</param>
		/// <param name="values">The <see cref="NameValueCollection"/> to send to the resource.</param>
		/// <param name="callback">An optional <see cref="AsyncCallback"/> delegate to invoke when the operation completes.</param>
		/// <param name="state">A user-created object that distinguishes this request from other requests.</param>
		/// <returns>An <see cref="IAsyncResult"/> that references the asynchronous request.</returns>
		public static IAsyncResult BeginUploadValues(this WebClient instance, Uri uri, string method, NameValueCollection values, AsyncCallback callback, object state)
		{
			// This is the fullest values form, taking a Uri, a method and a NameValueCollection,
			// and it binds to the matching UploadTaskAsync overload.
			Task<byte[]> task = instance.UploadTaskAsync(uri, method, values, SynchronizationContext.Current);
			// The wrapped Task<byte[]> is returned to the caller, who ends it with
			// EndUploadValues.
			return AsyncTask.ToAsyncResult(callback, state, task);
		}
	}
}
