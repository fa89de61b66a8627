/*
 * Connects as a TCP client to a local server, reads bytes asynchronously into a 1024-byte buffer
 * and gathers them in a SplitBytes until no more data is waiting. It then deserializes the
 * complete objects and raises BuildText once for each. Instance hands out one shared object, and
 * Listen must run before GetMsg or Send can use the connection. GetMsg chains itself as the read
 * callback, and Send serializes an object onto the same stream.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Communication.Common;
using System.IO;
namespace Communication.Client
{
	/// <summary>
	/// Socket客户端监听线程类，当方法返回的消息达到相应数量时
	/// 将触发BuildText事件将数据传送到窗体做处理
	/// </summary>
	public class SocketHelper
	{
		/// <summary>
		/// 单列模式
		/// </summary>
		static private SocketHelper mySingleton = null; 
		private SocketHelper() {}
		 /// <summary>
		 /// Returns the same object on every call until Dispose clears the stored reference.
		 /// </summary>
		 public static  SocketHelper Instance()
		  {
		  //如果实例不存在 
		  if (mySingleton==null)
	    { 
	  //创建一个新实例
	  mySingleton=new SocketHelper(); 
	  }     //返回唯一的存在 
	     return mySingleton;
    }   

		/// <summary>
		/// 接收数据完毕后触发的BuildText事件
		/// </summary>
		public event EventHandler BuildText;		
		//创建一个TcpClient类的实例
		private TcpClient myClient=null;
		//临时缓冲区
		private byte[] recByte;
		//合并接收到的字节
		private SplitBytes sb;
		/// <summary>
		/// 方法:开始监听
		/// </summary>
		public void Listen()
		{
			myClient=new TcpClient("127.0.0.1",5151);//连接服务器 端口是5151
			sb=new SplitBytes();//引入SplitBytes
			recByte=new byte[1024];//创建一个byte数组，该数组作为临时缓冲区保存数据
			//创建一个AsyncCallback实例，请求完成并从服务器读取数据后，将调用GetMsg方法
			AsyncCallback recive=new AsyncCallback(GetMsg);
			//开始监听并从Tcp流中读取数据，返回IAsyncResult对象
			myClient.GetStream().BeginRead(recByte,0,1024,recive,null);
		}

		public void Dispose()
		{
			// Clearing the reference stops GetMsg from starting a new read after dispatching, but
			// it leaves the connection open.
			mySingleton = null;
		}
		/// <summary>
		/// 从服务器返回数据
		/// </summary>
		/// <param name="ar">接收的异步调用状态</param>
		void GetMsg(IAsyncResult ar)
		{
			int length=0;
			bool done=true;//指示是否读取成功
			lock(myClient.GetStream())
			{
				try
				{
					// If IOException is thrown, length stays 0 and the check below treats it as a
					// closed connection.
					length=myClient.GetStream().EndRead(ar);
				}
				catch(IOException)//连接被重置，与断开同样处理
				{
				}
				if(length<1)//可能原因是服务器与客户端都断开了。。
				{
					Disconnect();//停止监听
					return;
				}
			}
			//AddBytes方法将recByte的数据合并到sb中
			sb.AddBytes(recByte,length);
			recByte=new byte[1024];
			// When more bytes are already waiting, the next read starts at once and dispatch is
			// left to the callback that finds the stream empty.
			if(myClient.GetStream().DataAvailable)//是否还有数据
			{
				done=false;
				myClient.GetStream().BeginRead(recByte,0,recByte.Length,new AsyncCallback(GetMsg),myClient.GetStream());
			}
			if(done)//读取完毕后
			{
				//重新监听之前从sb中取出收全的消息，否则下一条消息会接在这条之后；还没收全的消息留在sb中
				byte[] receiveAllByte=sb.ReceiveAllByte;
				int count;
				//返回数组中保存的序列化字节数组，将字节数组依次重新转化为每一个Object
				List<object> objects=SerializationHelper.GetDeserializationObjects(receiveAllByte,out count);
				// count is the number of bytes used by the decoded objects, so a partial trailing
				// message stays in sb for later reads.
				sb.RemoveBytes(count);
				if(BuildText!=null)
				{
					foreach(object obj in objects)
						BuildText(obj,null);//触发BuildText事件，obj为数据，null为EventArgs
					//重新监听
					if(mySingleton != null)
					{
						//初始化异步读写方法 读取数据完毕后自动调用GetMsg()方法
						AsyncCallback recive=new AsyncCallback(GetMsg);
						// A new read starts only when a handler is attached and the singleton is
						// still set; otherwise reading stops.
						myClient.GetStream().BeginRead(recByte,0,1024,recive,this);
					}
				}
			}
		}

		/// <summary>
		/// 关闭网络连接。
		/// </summary>
		public void Disconnect()
		{
			if(myClient!=null)
			{
				myClient.Close();
				myClient=null;
			}
		}
		/// <summary>
		/// 将对象写在到流中，发送到连接的主机。
		/// </summary>
		/// <param name="obj">要发送的对象</param>
		public void Send(object obj)
		{
			BinaryWriter bw=new BinaryWriter(myClient.GetStream());
            //将obj对象序列化后直接写到流中
            bw.Write(SerializationHelper.GetSerializationBytes(obj));
			// The writer is flushed but not disposed, so the shared stream stays open.
			bw.Flush();
		}
	}
}
