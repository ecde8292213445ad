using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// A class that defines a user with a username, password and GUID
/// </summary>
[Serializable()]
public class User
{
	string name;

    /// <summary>
    /// Initializes a new instance of the User class
    /// </summary>
    public User()
    {
    }
	
    /// <summary>
    /// Starts as Guid.Empty until a GUID is assigned.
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
    /// Stored as given. NormeRexServices.ValidateServiceAddress normalises addresses before use.
    /// </summary>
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

    string password;
    /// <summary>
    /// Serialised as its own element. Unlike NormeRex.XMLConfig.User, this type has no
    /// credential-saving flag.
    /// </summary>
    [XmlElement]
    public string Password
    {
        set { password = value; }
        get { return password; }
    }
}
