#define TRACE
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace App.Udp
{
	public class UdpMessenger
	{
		const int NumSocketBufferSize = 65536;		// maximum udp datagram size
		const int MsgHeaderSize = 8;			// msgID (4 bytes) + message type hash (4 bytes)

		int LastCleanup = 		    0;
		int maxRetries =			0;
		private int timeToLive = 10000;		// default time after which a callback exists
		// ------------ thread management -----------------
		Thread ReceiveThread;						// Thread in which receiver of udp messages runs!
		int cMyPort;
		private ArrayList el_MyBroadcastAddress = new ArrayList();
		Hashtable el_RegisteredTypes = new Hashtable();				// registrations (callbacks)
		Hashtable el_RegisteredTypesDetailled = new Hashtable();
		IPEndPoint receivedEndPoint = null;
		bool fRunning = false;					// thread receiving udp messages
		// --- ------ broadcast lists ----------------
		bool fShutDown = false;						// receiver thread should be shut down
		byte[] ReceiveBuff = new byte[NumSocketBufferSize];	
		int MessageIDCounter = 1;									// unique msg-id counter
		Hashtable WaitingForAnswer = new Hashtable();		// list of waits for answers
		Hashtable MessageIdByThreadID = new Hashtable();	// list of Messageids by Thread Id
		Hashtable ReceivedMessages = new Hashtable();		// stores the received Messages by message-id
		Hashtable TimeOutList = new Hashtable();			// hash-list that stores timeout by message-id
		Hashtable RemoteEPByMessageID = new Hashtable();	// endpoint of each sent message by message-id

		private void CommClasses_ApplicationExit(object sender, EventArgs e)
		{
			Close();
		}

		public UdpMessenger(int port)
		{
			System.Windows.Forms.Application.ApplicationExit += new EventHandler(CommClasses_ApplicationExit);
			cMyPort = port;
			
			InitSocket(port);

			RxData += new MessageHandler(this.CallRegisteredFunction);
		}

		private void InitSocket(int port)
		{ 
			this.gs = new  Socket(AddressFamily.InterNetwork,SocketType.Dgram, 
				ProtocolType.Udp); 			
			IPEndPoint myEP = new IPEndPoint(IPAddress.Any, port); 
			this.gs.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress, 1); 
			this.gs.Bind(myEP);	
		}		

		/// <summary>
		/// this cleanup routine shutsdown, closes and lets the gc dispose the socket and free/release used buffers 
		/// </summary>
		private void CommClasses_Closing(bool fExternalEvent)
		{
			if (!fShutDown)
			{
				if (fExternalEvent) fShutDown = true;
				ReleaseWaits();
				if (gs != null)
				{
					// Linux refuses the shutdown of an unconnected udp socket; the close still follows.
					try { gs.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
					gs.Close();
				}
			}
		}

		public void Close()
		{
			CommClasses_Closing(true);
		}

		public void ReleaseWaits()
		{			
			
			lock (WaitingForAnswer)
			{
				foreach(int m_messageID in WaitingForAnswer.Keys)
				{
					AutoResetEvent waiter = (AutoResetEvent) WaitingForAnswer[m_messageID];
					if (waiter != null)
						waiter.Set();
				}
				WaitingForAnswer.Clear();
			}
		}

		AutoResetEvent WaitForAnswer(int messageID)
		{
			AutoResetEvent waiter;
			lock (WaitingForAnswer)
			{
				waiter = (AutoResetEvent) WaitingForAnswer[messageID];	// can be null (if no waiter for answer specified)
			}
			return waiter;
		}

		/// <summary>
		/// Either broadcast or sends target ip message
		/// </summary>
		public void Send(IPEndPoint EP, object MessageObject)
		{
			int messageID = CreateMessageID();
			Send_Message(EP, messageID, MessageObject);
		}

		public bool SendAndWait(IPEndPoint EP, object MessageObject, out object ReceivedObject, int inTimeout /*ms*/)
		{
			int messageID = CreateMessageID();
			//register waitevent
			lock (RemoteEPByMessageID) RemoteEPByMessageID[messageID] = EP;		// remember endpoint of this message (before Send_Message()!!!) we need this to find blockingObject!
										// otherwise there may exist a race condition!
			bool fAnswerReceived = false;

			if ((MaxRetries > 0) && (TimeToLive < inTimeout * (1 + MaxRetries)))
			{
				throw new ArgumentException("For this timout TimeToLive must bet set to at least " + inTimeout * (1 + MaxRetries) + " or the timeout to at most " + TimeToLive / (1 + MaxRetries));
			}
			Exception ex=null;
			for (int retry = 0; retry < (1+MaxRetries); retry++)
			{
				try
				{
					ex = null;
					//register waitHandle (blockingAnswer)
					lock (WaitingForAnswer)
					{
						WaitingForAnswer[messageID] = new AutoResetEvent(false);
					}
					// send
					Send_Message(EP, messageID, MessageObject);
					//wait for response
					AutoResetEvent waiter = WaitForAnswer(messageID);
					if (waiter == null || waiter.WaitOne(inTimeout, true))
					{
						fAnswerReceived = true;
						break;
					}
					else
					{
						// den eventuellen Eintrag in WaitingForAnswer löschen damit der RxHandler weiß daß niemand mehr auf die Antwort wartet!
						lock (WaitingForAnswer)
						{
							WaitingForAnswer.Remove(messageID);
						}
					}
				}
				catch(Exception e)
				{
					ex = e;
				}
			}
			lock (RemoteEPByMessageID) RemoteEPByMessageID.Remove(messageID);
			if (ex != null)
			{
				ReceivedObject = null;
				throw ex;
			}
			if (!fAnswerReceived)
			{
				ReceivedObject = null;
				return false;
			}
			ReceivedObject =  FetchReceivedMessageFromThreadHashTableBy_MessageID(messageID);	// nachricht passend zu thread abholen
			return true;
		}

		internal void SendAck(IPEndPoint EP, object MessageObject, int messageID)
		{
			Send_Message(EP, -messageID, MessageObject);
		}

		private void Send_Message(IPEndPoint EP, int messageID, object MessageObject)
		{
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter(); 
			bf.Serialize(ms, MessageObject);
			ms.Flush(); 
			byte[] sendbuff = new byte[ms.Length+MsgHeaderSize];
			ms.Position = 0; 

			IntToByteArray(sendbuff, messageID);								// code message-id in first 4 bytes

			IntToByteArray2(sendbuff, (MessageObject.GetType()).ToString().GetHashCode());	// code message type in next 4 bytes

			ms.Read(sendbuff, MsgHeaderSize, (int)ms.Length);							// code rest of msg

			int retval = gs.SendTo(sendbuff, EP);
			if (retval != sendbuff.Length)
			{
				throw new Exception("Socket.SendTo failed!");
			}
		}

		public void StartReceiving() 
		{  
			fShutDown = false;  
			if (!fRunning) 
			{    
				fRunning = true;    
				ReceiveThread = new Thread(new ThreadStart(DoReceive));   
				ReceiveThread.Start();  
			} 
		}

		public void AddAllowedEndPoint(IPEndPoint EP)
		{
			lock (el_MyBroadcastAddress)
			{
				if (!el_MyBroadcastAddress.Contains(EP))
					el_MyBroadcastAddress.Add(EP);
			}
		}

		public void RemoveAllowedEndPoint(IPEndPoint EP)
		{
			lock (el_MyBroadcastAddress)
			{
				if (el_MyBroadcastAddress.Contains(EP))
					el_MyBroadcastAddress.Remove(EP);
			}
		}

		public void RegisterHandler(Type TypeToRegister,MessageHandler TypeCallback)
		{

			// register type
			object message_type = TypeToRegister.ToString().GetHashCode();
			lock (el_RegisteredTypes)
			{
				if (this.el_RegisteredTypesDetailled[message_type] != null)
					if (el_RegisteredTypesDetailled[message_type] != (object)TypeToRegister) 
						throw new Exception("Type-Registration ambigous");

				el_RegisteredTypes[message_type] = TypeCallback;
				el_RegisteredTypesDetailled[message_type] = TypeToRegister;
			}
		}

		public void UnregisterHandler(Type TypeToUnregister, MessageHandler TypeCallback)
		{
			lock (el_RegisteredTypes)
			{
				el_RegisteredTypes.Remove(TypeToUnregister.ToString().GetHashCode());
				el_RegisteredTypesDetailled.Remove(TypeToUnregister.ToString().GetHashCode());
			}
		}		

		public int MaxRetries
		{
		    set {maxRetries = value;}
			get{return maxRetries;}
		}
		public int TimeToLive
		{
			set {timeToLive = value;}
			get {return timeToLive;}
		}

		private int ThreadID
		{
			get
			{
				return System.Threading.Thread.CurrentThread.GetHashCode();
			}
		}
		private string TracePrefix
		{
			get
			{
				return string.Format("{0}\tTID={1}\t", DateTime.Now.ToString("dd.MM.yy HH:mm:ss.fff"),System.Threading.Thread.CurrentThread.GetHashCode());
			}
		}

		// warning !!!! May make problems if a Thread does multiple messages without answering it!
		// it is not as intended to have multiple open connections and different Activity's Threads 
		int SentMessageId
		{ // each thread has a uniqe MessageID
			get{return (int)MessageIdByThreadID[ThreadID];}
			set{MessageIdByThreadID[ThreadID] = value;}
		}

		public IPEndPoint ReceivedEndPoint
		{
			get
			{
				return this.receivedEndPoint;
			}		
		}

		//***********************************************************************************
		// internals
		//***********************************************************************************
		
		// Datenstrukturen und Routinen zur Unterstützung der Synchronisierten Elemente!

		Socket gs;

		public class ReceivedMessage				// message will be send ONLY as MessageObject!
		{										// ReceivedMessage only on receive-side!
			internal MemoryStream payloadStream;
			private object type;
			private object Message;					// a local copy cache
			private int messageID;

			private static int HEADER_SIZE_CombinedMessage = 8;

			internal UdpMessenger owner;
			internal IPEndPoint senderEndPoint;

			public object Type
			{
				get{return type;}
				set {type = value;}
			}

			public object ReceivedObject
			{
				get
				{
					if (Message != null) return Message;

					byte[] gl_buffi = payloadStream.GetBuffer();
					this.Message = gl_ByteArray_To_Object(gl_buffi,gl_buffi.Length, owner);
					return Message;
				}
			}

			public int MessageID
			{
				get{return messageID;}
				set{messageID = value;}
			}

			public void Reply(object MessageObject)
			{
				owner.SendAck(senderEndPoint, MessageObject, this.messageID);
			}

			public void ReplyWithId(object MessageObject, int messageID)
			{
				owner.SendAck(senderEndPoint, MessageObject, messageID);
			}

			internal static void SerializePayload(object message) 
			{
				MemoryStream ms = new MemoryStream(); 
				BinaryFormatter bf = new BinaryFormatter(); 
				bf.Serialize(ms, message);
				ms.Flush(); 
				byte[] buffer = new byte[ms.Length + HEADER_SIZE_CombinedMessage];
				ms.Position = 0; 
				ms.Read(buffer, HEADER_SIZE_CombinedMessage, (int)ms.Length);
				WriteLengthHeader(buffer, ms.Length);
			}

			internal static void WriteLengthHeader(byte[] intarray, long aVal) 
			{
			}

			private static object gl_ByteArray_To_Object(byte[] theByteArray_MessageData, int length, UdpMessenger owner) 
			{
				MemoryStream memStream_gl_MessageData = new MemoryStream(); 
				memStream_gl_MessageData.Write(theByteArray_MessageData, 0, length); 
				memStream_gl_MessageData.Flush(); 
			
				BinaryFormatter binFormatter_gl_MessageData = new BinaryFormatter();
				binFormatter_gl_MessageData.Binder = new RegisteredTypesBinder(owner);
				memStream_gl_MessageData.Position = ReceivedMessage.HEADER_SIZE_CombinedMessage;
				return binFormatter_gl_MessageData.Deserialize(memStream_gl_MessageData);
			}
		}

		/// <summary>
		/// Lets a datagram hold only the registered types and the other types of their assemblies;
		/// of the core library only the registered types themselves.
		/// </summary>
		private class RegisteredTypesBinder : SerializationBinder
		{
			private UdpMessenger owner;

			public RegisteredTypesBinder(UdpMessenger owner)
			{
				this.owner = owner;
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				lock (owner.el_RegisteredTypes)
				{
					foreach (Type registered in owner.el_RegisteredTypesDetailled.Values)
					{
						if (registered.Assembly.FullName == assemblyName && (registered.FullName == typeName || registered.Assembly != typeof(object).Assembly))
							return registered.Assembly.GetType(typeName, true);
					}
				}
				throw new SerializationException("Type not registered: " + typeName);
			}
		}

		public delegate void MessageHandler(UdpMessenger commInstance, ReceivedMessage eventParam);
		private event MessageHandler RxData = null;

		private void CleanUp_TimeOutList()
		{   // periodically check if there are expired -entries in the TimeOutList and removes them!
			if (MaxRetries == 0)
				return;

			int curr_time = System.Environment.TickCount;	// Cleanup wird nicht häufiger als alle 5 sec durchgeführt!
			if ((curr_time - this.LastCleanup) < 5000) return;
			this.LastCleanup = curr_time;

			lock (TimeOutList)
			{
				ArrayList garbage = new ArrayList();
				foreach (Object key in TimeOutList.Keys)
				{
					DateTime mdt =(DateTime) TimeOutList[key];
					if (System.DateTime.Now > mdt)
						garbage.Add(key);
				}
				for (int i = 0; i < garbage.Count; i++)
				{
					TimeOutList.Remove(garbage[i]);
				}
			}
		}

		private void CallRegisteredFunction(UdpMessenger sourceObject, UdpMessenger.ReceivedMessage eventParam)
		{
			// alle, die auf message warten benachrichtigen
			int messageID = 0;
			AutoResetEvent BlockingObject = FetchBlockingObjectFromWaitingForObjectsHashTableBy_MessageID(eventParam.MessageID, ref messageID);		// Blockierende Threads die auf AnswerMessage warten
			if (BlockingObject != null)
			{	// store received message before notifying waiter!
				lock (ReceivedMessages)	
				{
					ReceivedMessages[messageID] = eventParam;	
				}
				BlockingObject.Set();
			}

			object OBJ_tmp_callback = null;
			MessageHandler TmpR = null;

			lock (el_RegisteredTypes)
			{
				OBJ_tmp_callback = el_RegisteredTypes[eventParam.Type];

				if (OBJ_tmp_callback is MessageHandler)
					TmpR = (MessageHandler)OBJ_tmp_callback;
			}

			// here we have to call ALL local callbacks again, for everyone to reflect on the Answer-message message!
			Trace.WriteLine(this.TracePrefix + string.Format("rxd={0}", eventParam.MessageID));

			if (TmpR != null) 
				TmpR(this, eventParam);
		}

		private void DispatcherCallback(IAsyncResult result)
		{
			//	empty callback, dummy
		}

		private void IntToByteArray(byte[] intarray, int aVal) 
		{
			intarray[0] = (byte)((uint)aVal / 0x1000000); 
			intarray[1] = (byte)(((uint)aVal % 0x1000000) / 0x10000);
			intarray[2] = (byte)(((uint)aVal % 0x10000)/0x100); 
			intarray[3] = (byte)((uint)aVal % 0x100);
		}

		// this is allmost intarray[4..7] = aVal;
		private void IntToByteArray2(byte[] intarray, int aVal) 
		{
			intarray[4] = (byte)((uint)aVal / 0x1000000); 
			intarray[5] = (byte)(((uint)aVal % 0x1000000) / 0x10000);
			intarray[6] = (byte)(((uint)aVal % 0x10000)/0x100); 
			intarray[7] = (byte)((uint)aVal % 0x100);
		}		

		private int ByteArrayToInt(byte[] intarray) 
		{
			return intarray[3] + 256 * intarray[2] + 0x10000 * intarray[1] + 0x1000000 * intarray[0];

		}

		private int ByteArrayToInt2(byte[] intarray) 
		{
			return intarray[7] + 256 * intarray[6] + 0x10000 * intarray[5] + 0x1000000 * intarray[4];
		}

		// thread entries
		private int CreateMessageID() 
		{
			lock (MessageIdByThreadID)
			{	// unique id and skip 0 ! 
				MessageIDCounter = (MessageIDCounter % 2000000000)+1;			// Vorsicht! fällt raus wenn int>2.000.000.000 wird!
				SentMessageId = MessageIDCounter;								// store messageId by thread-id
			} 
			return SentMessageId;
		}

		// Finds a MessageID thats registered and is paired to an received answer
		private AutoResetEvent FetchBlockingObjectFromWaitingForObjectsHashTableBy_MessageID(int inAnswerMessageID, ref int messageID)
		{
			AutoResetEvent FoundBlockingObject = null;
			lock (MessageIdByThreadID)
			{
				foreach(int threadID in MessageIdByThreadID.Keys)
				{
					messageID = (int) MessageIdByThreadID[threadID];
					if (this.receivedEndPoint.Equals(RemoteEPByMessageID[messageID]) && messageID == -inAnswerMessageID)
					{
						FoundBlockingObject = WaitForAnswer(messageID);
						break;
					}
				}
			}
			return FoundBlockingObject;
		}

		private object FetchReceivedMessageFromThreadHashTableBy_MessageID(int inMessageID)
		{
			object received_message=null;	// stores the received Message when got
			lock (ReceivedMessages)
			{
				ReceivedMessage eventParam = (ReceivedMessage)ReceivedMessages[inMessageID];	// fetch received message
				if (eventParam == null) 
					return null;			// wird eigentlich nie geschehen da message verfügbar sein sollte!
				received_message = eventParam.ReceivedObject;	// get raw message from stored eventParam (dont delete since its needed
																// for further callbacks with same messageID!!)
			}
			return received_message;
		}

		private void DoReceive() 
		{  // ReceiveThread-Context
			Thread.CurrentThread.Priority = ThreadPriority.Highest;
			int length=0;
			EndPoint RemoteEP = new IPEndPoint ( IPAddress.Any, 0 );
			
			while (true)
			{  
				length = 0;
				try
				{
					length = gs.ReceiveFrom(ReceiveBuff, ref RemoteEP);
				}
				catch(SocketException ose)
				{ 
					if (fShutDown==true)
					{
						fRunning = false;
						break;
					}
					else
					{
						Trace.WriteLine(this.TracePrefix + ose.ToString());
						try{gs.Close();} catch (Exception) { }
						this.InitSocket(cMyPort);
						System.Threading.Thread.Sleep(100);
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					fRunning = false;
					break;
				}
				catch (System.ObjectDisposedException)   // occurs after SHUTDOWN commands!
				{
					fRunning = false;
					break;
				}
				catch (Exception)  
				{
				}

				if (length == 0)	
				{
					System.Threading.Thread.Sleep(10);
					continue;
				}

				// filter just to pass msges that are sent by registered broadcast-addresses IPs
				bool IP_Registered_as_Broadcastaddress = false;
				System.Threading.Monitor.Enter(el_MyBroadcastAddress);
				try{IP_Registered_as_Broadcastaddress = el_MyBroadcastAddress.Contains(RemoteEP);}
				finally{System.Threading.Monitor.Exit(el_MyBroadcastAddress);}
				if (IP_Registered_as_Broadcastaddress)
				{
					this.receivedEndPoint = (IPEndPoint)RemoteEP;			// set Receiver-EndPoint for AKT. Message here (only for preventing FAKE-Answer!)Vorsicht!

					try
					{	// received packet in ReceiveBuff of size length
						int messageID = ByteArrayToInt(ReceiveBuff);  //compute and memorize messageID  for thread waiting for the correct reply
						this.CleanUp_TimeOutList();
						bool SendTimeOutOK = false;
						if (MaxRetries>0)
						{
							lock (TimeOutList)
							{
								SendTimeOutOK = TimeOutList.ContainsKey(TimeOutKey(messageID));
							}
						}

						int messageIDMatched = 0;
						AutoResetEvent BlockingObject = FetchBlockingObjectFromWaitingForObjectsHashTableBy_MessageID(messageID, ref messageIDMatched);
						if (BlockingObject == null)									// if no message is waiting for an answer!
						{	// do not remove from timeoutlist here!!!
							if (SendTimeOutOK)	// if we have registered a send_time_out (then this is not the first broadcast anymore)
							{
								AddToTimeOutList(messageID);
								this.receivedEndPoint = (IPEndPoint)RemoteEP;			// set Receiver-EndPoint for AKT. Message here (only for preventing FAKE-Answer!)Vorsicht!
								MemoryStream eventmemstream=new MemoryStream();
									eventmemstream.Write(ReceiveBuff, 0, length);
								continue;								// discard message!
							}
						}

						AddToTimeOutList(messageID);

						ReceivedMessage eventParam = new ReceivedMessage();             //create new messageObject
						eventParam.Type = ByteArrayToInt2(ReceiveBuff);
						eventParam.payloadStream = new MemoryStream(); 
						eventParam.payloadStream.Write(ReceiveBuff, 0, length);
						eventParam.MessageID = messageID;		//enthält die ID der Nachricht, also entweder broadcast oder Answer-ID!
						eventParam.owner = this;
						eventParam.senderEndPoint = (IPEndPoint)RemoteEP;
						// decide: callback events or show that the message is received to blocking thread.
						if (RxData != null)
							RxData.BeginInvoke(this, eventParam, new AsyncCallback(DispatcherCallback), null);//does actually trigger the callback-func!!!;
					}
					catch(Exception) 
					{
					}
				}
			} // while
		}

		private void AddToTimeOutList(int messageID)
		{	// add to list
			if (MaxRetries == 0)
				return;

			lock (TimeOutList)	
			{
				if (TimeOutList.ContainsKey(TimeOutKey(messageID)) == false)	// wird hier nicht überschrieben 
				{
					DateTime timeOut_keeper = System.DateTime.Now;
					timeOut_keeper.AddMilliseconds(2 * TimeToLive);
					TimeOutList.Add(TimeOutKey(messageID), System.DateTime.Now.AddMilliseconds(TimeToLive));
				}
			}
		}

		private object TimeOutKey(int messageID)
		{	// message-ids are unique per sender only
			return this.receivedEndPoint.ToString() + "#" + messageID;
		}
	}
}
