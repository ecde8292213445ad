using System;
using System.Xml;
using System.Xml.Serialization;
using NormeRex.XMLConfig;

namespace NormeRex.XMLConfig
{
    /// <summary>
    /// Settings record for a user. It holds credentials, the user GUID and the service address.
    /// </summary>
    [Serializable()]
	public class User
	{
		string name;
		string password;
        
        /// <summary>
        /// Initializes a new instance of the User class
        /// </summary>
        public User()
        {
            // Credentials are kept only if the user opts in.
            IsSaveCredentials = false;
        }
		
		/// <summary>
		/// True if the credentials are to be stored, false if not
		/// </summary>
		public bool IsSaveCredentials
        {
            get;
            set;
        }
		
        /// <summary>
        /// Starts as Guid.Empty until a GUID is assigned. GetAssayList and Calculate send its
        /// string form as the user ID.
        /// </summary>
        Guid guid = new Guid();
		/// <summary>
		/// The GUID of the user
		/// </summary>
        [XmlElement]
		public Guid GUID 
		{
            set { guid = value; }
            get { return guid; }
            
		}
		
		/// <summary>
		/// The username of the user
		/// </summary>
        [XmlElement]
		public string Name 
		{
            set { name = value; }
            get { return name; }
		}
		
		/// <summary>
		/// The Password of the user
		/// </summary>
        [XmlElement]
		public string Password 
		{
            set { password = value; }
            get { return password; }
		}


        string serviceAddress;
        /// <summary>
        /// The web service address of the user
        /// </summary>
        [XmlElement]
        public string ServiceAddress
        {
            set { serviceAddress = value; }
            get { return serviceAddress; }
        }
	}
}

namespace NormeRex.XMLConfig
{
	/// <summary>
	/// Same shape as the top-level Assay, but a separate type in this namespace; the two are not
	/// interchangeable.
	/// </summary>
	class Assay
	{
		public Assay()
		{
		}

        int id;
        /// <summary>
        /// Gets or sets the assay's ID.
        /// </summary>
        public int ID
        {
            set { id = value; }
            get { return id; }
        }

        string name;
        /// <summary>
        /// Gets or sets the assay's name.
        /// </summary>
        public string Name
        {
            set { name = value; }
            get { return name; }
        }
    }
}
