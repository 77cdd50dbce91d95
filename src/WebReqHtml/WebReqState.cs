using System.IO;
using System.Net;

namespace WebReqHtml
{
    /// <summary>
    /// Http Webresponse State object that is placed in the AsyncResult
    /// </summary>
    class WebReqState
    {
		public MemoryStream ms;
		public const int BufferSize = 1024;
		
		public byte[] Buffer;
		
		/// <summary>
		/// Stream Object for holding the incoming data
		/// </summary>
		public Stream OrginalStream = null;
		
		/// <summary>
		/// Response Object from the call to GetResponse 
		/// </summary>
		public HttpWebResponse WebResponse = null;
		
        /// <summary>
        /// Each instance allocates its own 1024-byte Buffer and MemoryStream, so two instances
        /// never share them.
        /// </summary>
        public WebReqState()
        {
			Buffer = new byte[BufferSize];
			ms = new MemoryStream();
        }
    }
}
