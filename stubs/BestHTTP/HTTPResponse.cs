// Stands in for BestHTTP (Pro): HTTPResponse, the status and body of a finished request.
using System.Text;

namespace BestHTTP
{
	public sealed class HTTPResponse
	{
		string m_DataAsText;

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}

		public int StatusCode { get; private set; }
		public byte[] Data { get; private set; }

		public bool IsSuccess
		{
			get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
		}

		public string DataAsText
		{
			get
			{
				if (Data == null)
				{
					return string.Empty;
				}
				if (m_DataAsText == null)
				{
					m_DataAsText = Encoding.UTF8.GetString(Data);
				}
				return m_DataAsText;
			}
		}
	}
}
