using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NATClassLibrary
{
	/// <summary>
	/// Содержит константы клиентской части чата P2P
	/// </summary>
	public class P2PConsts
	{
		/// <summary>
		/// Порт сервера
		/// </summary>
		public const int SRV_PORT = 2280;
	}
	
	/// <summary>
	/// Пользователь. Содержит всю необходимую информацию о пользователе чата
	/// </summary>
	[Serializable]
	public class User
	{
		// Имя пользователя
		protected string userName;
		// Конечная точка (ip-адрес и порт), используемая пользователем для общения с сервером
		protected System.Net.IPEndPoint netPoint;
		
		public User(string userName, System.Net.IPEndPoint netPoint)
		{
	    	this.userName = userName;
	    	this.netPoint = netPoint;
		}

		public string UserName
		{
			get { return this.userName; }
		}
		
		public System.Net.IPEndPoint NetPoint
		{
			get { return this.netPoint; }
			// The endpoint can be replaced after construction, while the name cannot.
			set { this.netPoint = value; }
		}
	}
	
	/// <summary>
	/// Коллекция пользователей, производная от CollectionBase.
	/// </summary>
	[Serializable]
	public class UserCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Добавляет пользователя в коллекцию
		/// </summary>
		/// <param name="user">Пользователь</param>
		public void Add(User user)
		{
			// Neither null nor duplicate users are rejected here.
			this.InnerList.Add(user);
		}

		public void Remove(User user)
		{
			// User does not override Equals, so only the same instance is removed. If it is
			// absent, nothing happens.
			this.InnerList.Remove(user);
		}

		/// <summary>
		/// Индексатор коллекции. Используется для перебора пользователей в коллекции программно.
		/// </summary>
		public User this[int index]
		{
			get { return (User) this.InnerList[index]; }
		}

		/// <summary>
		/// Выполняет поиск в коллекции пользователя по имени. 
		/// Регистр не учитывается. Если пользоватеь не найден, 
		/// возвращает пустую ссылку (null).
		/// </summary> 
		public User Find(string userName)
		{
			// Returns the first match, because Add does not prevent duplicate names. A null
			// userName matches only a user whose name is also null.
			foreach (User user in this)
				// Строки сравниваются без учета регистра
				if (String.Compare(userName, user.UserName, true) == 0) 
					return user;
			return null;
		}
	}

	/// <summary>
	/// Вспомогательный класс, содержащий методы для сериализации объектов.
	/// </summary>
	public class FormatterHelper
	{
		/// <summary>
		/// Сериализирует объект в массив байт
		/// </summary>
		public static byte[] Serialize(object obj)
		{
			// Объект, выполняющий сериализацию
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer 
				= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Создаем новый поток. Размер выбран ориентировочно.
			System.IO.MemoryStream stream = new System.IO.MemoryStream(10240);
			// Сериализуем объект в поток
			serializer.Serialize(stream, obj);
			// Вычисляем длину потока и записываем полученные данные в массив байт.
			stream.Seek(0, System.IO.SeekOrigin.Begin);
			// stream.Length is the number of bytes actually written, not the initial capacity of
			// 10240, so the array holds exactly the serialized object.
			byte[] result = new byte[stream.Length];
			stream.Read(result, 0, result.Length);
			// Закрываем поток
			stream.Close();
			return result;
		}
		
		/// <summary>
		/// Восстанавливает объект из массива байт.
		/// </summary>
		public static object Deserialize(byte[] buffer)
		{
			// buffer must not be null. One object is read from the start of it, and any bytes
			// after that object are ignored.
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer 
				= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Восстанавливаются только типы сообщений
			serializer.Binder = new MessageBinder();
			// Создаем поток. Параметры конструктора указывают, что входные данные будут 
			// браться из buffer, данные только для чтения
			System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer, 0, buffer.Length, false);
			// Десериализауем объект из потока
			object result = serializer.Deserialize(stream);
			// Закрываем поток
			stream.Close();
			return result;
		}
	}

	/// <summary>
	/// Пропускает при десериализации только типы этой библиотеки и типы, из которых они состоят.
	/// </summary>
	class MessageBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// These are the outside types that the messages here carry: ArrayList backs
		/// UserCollection, and IPEndPoint brings IPAddress and AddressFamily with it. A new message
		/// field of any other outside type must be added here, or receiving that message will fail.
		/// </summary>
		static readonly Type[] allowedTypes = { typeof(ArrayList), typeof(IPEndPoint), typeof(IPAddress), typeof(System.Net.Sockets.AddressFamily) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Type.GetType returns null when the name cannot be resolved, so unknown types are
			// rejected by the same check as disallowed ones.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			// Only types from the assembly that holds MessageBase, plus the few listed above, may
			// be bound; any other type makes the whole Deserialize call throw instead of returning
			// an object.
			if (type == null || (type.Assembly != typeof(MessageBase).Assembly && Array.IndexOf(allowedTypes, type) < 0))
				throw new System.Runtime.Serialization.SerializationException("Тип не относится к сообщениям: " + typeName);
			return type;
		}
	}
	
	/// <summary>
	/// Базовый для сообщений. Содержит минимум необходимых функций.
	/// Остальные инкапсулируются в классах-наследниках
	/// </summary>
	[Serializable]
	public abstract class MessageBase
	{
		protected MessageBase()
		{
		}		
	}
	
	/// <summary>
	/// Базовый класс для всех сообщений направления сервер-клиент
	/// </summary>
	[Serializable]
	public abstract class SCMessage : MessageBase
	{
		protected SCMessage()
		{	
		}		
	}
	
	/// <summary>
	/// Базовый класс для всех сообщений направления клиент-сервер.
	/// Хранит имя пользователя, отправившего сообщение
	/// </summary>
	[Serializable]
	public abstract class CSMessage : MessageBase
	{
		// Имя пользователя-отправителя
		string userName;

		protected CSMessage(string userName)
		{
			this.userName = userName;
		}

		public string UserName
		{
			get { return userName; }
		}
	}
	
	/// <summary>
	/// Сообщение-ответ сервера на запрос клиента о списке 
	/// активных пользоватлей.
	/// </summary>
	[Serializable]
	public class GetUsersResponseMessage : SCMessage
	{
		// список активных пользователей
		UserCollection userList;
		
		/// <summary>
		/// Формирует сообщение
		/// </summary>
		public GetUsersResponseMessage(UserCollection users)
		{
			// The collection is stored by reference, so changes made to it before serialization
			// are sent with the message.
			this.userList = users;
		}
		
		public UserCollection UserList
		{
			get { return userList; }
		}
	}
	
	
	
	/// <summary>
	/// Базовый класс для всех сообщений типа Peer-Peer
	/// </summary>
	[Serializable]
	public abstract class PPMessage : MessageBase
	{
		protected PPMessage()
		{
		}		
	}
	
	/************************************************
	 * Channel Management Messages                  *
	 ***********************************************/


	/// <summary>
	/// Сообщение, отправляемое клиентом для того, чтобы
	/// подтвердить успешное установление соединения и синхронизировать
	/// серверный сокет и порт клиента.
	/// Это сообщение не приводит к созданию ответа от сервера
	/// </summary>
	[Serializable]
	public class ACKMessage : PPMessage
	{
		/// <summary>
		/// Формирует сообщение.
		/// </summary>
		public ACKMessage()
		{
		}
	}

	/// <summary>
	/// Сообщение, используемое для синхронизации соединения
	/// Это сообщение не приводит к созданию ответа от сервера
	/// </summary>
	[Serializable]
	public class TrashMessage : PPMessage
	{
		public TrashMessage()
		{
		}
	}
	
	/*************************************************
	 * 
	 * Client-Server Messages
	 * 
	 **************************************************/


	[Serializable]
	public class LogoutMessage : CSMessage
	{
		/// <summary>
		/// Формирует сообщение
		/// </summary>
		public LogoutMessage(string userName): base(userName)
		{
		}
	}
	
	/// <summary>
	/// Запрос списка всех активных и доступных пользователей
	/// </summary>
	[Serializable]
	public class GetUsersMessage : CSMessage
	{
		/// <summary>
		/// Формирует сообщение
		/// </summary>
		public GetUsersMessage(string userName): base (userName)
		{
		}
	}
}
