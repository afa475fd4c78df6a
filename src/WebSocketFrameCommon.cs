namespace WebSockets.Common
{
	public class WebSocketFrameCommon
	{
		/// <summary>
		/// Mask or unmask the payload in place (applying it twice gives the payload back)
		/// </summary>
		/// <param name="mask"></param>
		/// <param name="payload"></param>
		public static void ToggleMask(byte[] mask, byte[] payload)
		{
			for (int i = 0; i < payload.Length; i++)
			{
				payload[i] = (byte)(payload[i] ^ mask[i % 4]);
			}
		}
	}
}
