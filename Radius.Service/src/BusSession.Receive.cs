using System;
using System.Net.Sockets;

namespace Radius.Service
{
	public partial class BusSession
	{
		/// <summary>
		/// Обработка принятых данных и повторный запуск приёма, пока соединение не разорвано.
		/// </summary>
		private void onReceive(SocketAsyncEventArgs e)
		{
			do
			{
				// 0 байтов - соединение закрыто удалённой стороной
				if (e.SocketError != SocketError.Success || e.BytesTransferred == 0)
				{
					this.Disconnect();
					return;
				}
				this.lastActivityTime = DateTime.Now;
				if (this.Mode == AdapterConnectionMode.AsnDecoder)
				{
					try
					{
						this.asnStreamReader.Process(this.rcvBuf, e.Offset, e.BytesTransferred);
					}
					catch (Exception err)
					{
						logger.Warn("{0} ошибка приёма контейнера: {1}", this.RemoteEndPoint, err.Message);
						this.Disconnect();
						return;
					}
				}
				else
				{
					// буфер приёма общий, поэтому пользователю передаётся копия
					byte[] data = new byte[e.BytesTransferred];
					Buffer.BlockCopy(this.rcvBuf, e.Offset, data, 0, e.BytesTransferred);
					Program.server.OnBusDataReceived(this.ID, data);
				}
				if (this.disconnected)
				{
					return;
				}
				try
				{
					if (this.socket.ReceiveAsync(e))
					{
						return;
					}
				}
				catch (Exception)
				{
					this.Disconnect();
					return;
				}
			} while (true);
		}
	}
}
