/*
 * Defines numeric connection error codes in the 0x80 range, kept apart from the 0x20 and 0x40
 * ranges of DetectorError and ParserError. Two static helpers turn a WebException or a
 * SocketException into one of these codes and return it as a uint. Implicit conversions wrap a
 * uint in a ConnectionError and unwrap it again, so callers can pass either form.
 */
using System.Net;
using System.Net.Sockets;

namespace AlvaLin
{
    public class ConnectionError
    {
        ///<summary>
        ///The namespace constant for error code
        ///</summary>
        public const uint Namespace = 0x00000080;
        /// <summary>
        /// Each code is Namespace plus a small offset, e.g. ConnectFailure = 0x80 + 0x01 = 0x81 and
        /// RtmpError = 0x80 + 0x0d = 0x8d.
        /// </summary>
        public const uint ConnectFailure = Namespace + 0x00000001;
        public const uint Timeout = Namespace + 0x00000002;
        public const uint ProxyNameResolutionFailure = Namespace + 0x00000003;
        public const uint UnknownError = Namespace + 0x00000004;
        public const uint NameResolutionFailure = Namespace + 0x00000005;
        public const uint NetworkDown = Namespace + 0x00000006;
        public const uint NetworkUnreachable = Namespace + 0x00000007;
        public const uint ConnectionReset = Namespace + 0x00000008;
        public const uint ConnectionRefused = Namespace + 0x00000009;
        public const uint HostDown = Namespace + 0x0000000a;
        public const uint HostUnreachable = Namespace + 0x0000000b;
        public const uint ProtocolError = Namespace + 0x0000000c;
        public const uint RtmpError = Namespace + 0x0000000d;
        /// <summary>
        /// The wrapped code, set only by the uint conversion below.
        /// </summary>
        uint m_code;

        /// <summary>
        /// Casts standart uint to the Error code constructor
        /// </summary>
        /// <param name="code">The uint error code.</param>
        public static implicit operator ConnectionError(uint code)
        {
            ConnectionError result = new ConnectionError();
            result.m_code = code;
            return result;
        }

        /// <summary>
        /// Casts this to standart UINT
        /// </summary>
        /// <param name="pCode">Error code being casted</param>
        /// <returns>uint unsigned int</returns>
        public static implicit operator uint(ConnectionError pCode)
        {
            // Requires a non-null instance; converting a null reference throws
            // NullReferenceException.
            return pCode.m_code;
        }

        public static uint FromWebException(WebException ex)
        {
            // Default for any status not matched below, e.g. WebExceptionStatus.SendFailure yields
            // UnknownError, 0x84.
            uint error = ConnectionError.UnknownError;

	        if (ex.Status == WebExceptionStatus.ConnectFailure)
	        {
		        error = ConnectionError.ConnectFailure;
	        }
	        else if (ex.Status == WebExceptionStatus.Timeout)
	        {
		        error = ConnectionError.Timeout;
	        }
	        else if(ex.Status == WebExceptionStatus.ProxyNameResolutionFailure)
	        {
		        error = ConnectionError.ProxyNameResolutionFailure;
	        }
	        else if(ex.Status == WebExceptionStatus.NameResolutionFailure)
	        {
		        error = ConnectionError.NameResolutionFailure;
	        }
	        else if (ex.Status == WebExceptionStatus.ProtocolError)
	        {
		        error = ConnectionError.ProtocolError;
	        }

	        return error;
        }

        public static uint FromSocketException(SocketException ex)
        {
            // Socket errors not listed below, such as TimedOut, also fall back to UnknownError.
            uint error = ConnectionError.UnknownError;

	        if(ex.SocketErrorCode == SocketError.NetworkDown)
	        {
		        error = ConnectionError.NetworkDown;
	        }
	        else if(ex.SocketErrorCode == SocketError.NetworkUnreachable)
	        {
		        error = ConnectionError.NetworkUnreachable;
	        }
	        else if(ex.SocketErrorCode == SocketError.ConnectionReset)
	        {
		        error = ConnectionError.ConnectionReset;
	        }
	        else if(ex.SocketErrorCode == SocketError.ConnectionRefused)
	        {
		        error = ConnectionError.ConnectionRefused;
	        }
	        else if(ex.SocketErrorCode == SocketError.HostDown)
	        {
		        error = ConnectionError.HostDown;
	        }
	        else if(ex.SocketErrorCode == SocketError.HostUnreachable)
	        {
		        error = ConnectionError.HostUnreachable;
	        }
            else if(ex.SocketErrorCode == SocketError.HostNotFound)
            {
                // HostNotFound shares NameResolutionFailure (0x85) with the web path, so a failed
                // name lookup reports the same code from either exception type.
                error = ConnectionError.NameResolutionFailure;
            }

	        return error;
        }
    }
}
