// Stand-in for the BestHTTP asset: the two types that Network.BaseClientResponse holds, empty.
namespace BestHTTP
{
	public class HTTPRequest { }
	public class HTTPResponse { }
}
