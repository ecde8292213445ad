using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace NormeRex.XMLConfig
{
    /// <summary>
    /// The user, the assays and the current assay, kept as XML in the ApplicationData NormeRex folder.
    /// </summary>
    public class UserData
    {
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(UserData));
        int currentAssayID;
        bool loaded;

        public UserData()
        {
            User = new User();
            Assays = new List<global::Assay>();
        }

        public User User { get; set; }

        public List<global::Assay> Assays { get; set; }

        /// <summary>
        /// Gets or sets the ID of the chosen assay; a new one is saved.
        /// </summary>
        public int CurrentAssayID
        {
            get { return currentAssayID; }
            set
            {
                currentAssayID = value;
                if (loaded) Save();
            }
        }

        static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "NormeRex", "UserData.xml");
            }
        }

        /// <summary>
        /// Loads the saved user data, or gives an empty one when none is saved.
        /// </summary>
        public static UserData Load()
        {
            UserData data = new UserData();
            if (File.Exists(FilePath))
            {
                using (Stream stream = File.OpenRead(FilePath))
                {
                    data = (UserData)serializer.Deserialize(stream);
                }
            }
            data.loaded = true;
            return data;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (Stream stream = File.Create(FilePath))
            {
                serializer.Serialize(stream, this);
            }
        }
    }
}
