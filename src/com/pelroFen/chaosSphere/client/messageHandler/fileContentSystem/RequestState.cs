/*
 * Groups what one WebRequest exchange carries: the request, its response and response stream, a
 * 1024-byte read buffer, and a StringBuilder that starts empty for accumulated text. response is
 * not set in the constructor, so it starts as null.
 */
using System.Text;
using System.IO;
using System.Net;

namespace com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem
{
	public class RequestState
	{
	   // This class stores the State of the request.
	   const int BUFFER_SIZE = 1024;
	   public StringBuilder requestData;
	   public byte[] bufferRead;
	   public WebRequest request;
	   public WebResponse response;
	   public Stream responseStream;
	
	   public RequestState()
	   {
	      // Each instance allocates its own buffer, so separate instances never share read space.
	      bufferRead = new byte[BUFFER_SIZE];
	      requestData = new StringBuilder(string.Empty);
	      request = null;
	      responseStream = null;
	   }
	}

}
