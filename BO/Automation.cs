/*
 * Saves three groups of app settings as text files in the app's local storage folder and reads
 * them back. Each public class (Settings, Default, SPrFl) holds a model object in Fields and hands
 * every save or read to a new private partner class (Settings_e, Default_e, SPrFl_e), which owns
 * the file name and the format. A model is copied back only when a read succeeds. Settings writes
 * one semicolon-separated line, Default writes an XmlSerializer document, and SPrFl writes a
 * DataSet XML table with many rows keyed by id. Failures come back as false or as an empty
 * DataTable rather than as exceptions, and the files are the only state kept between calls.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;
using System.Data ;
using System.Xml.Serialization;
using System.IO;

namespace BO
{
    /// <summary>
    /// Has no members besides an empty constructor and the nested classes, so it serves as the
    /// enclosing scope for them.
    /// </summary>
    public class Automation
    {
        public Automation()
        {
        }
        /// <summary>
        /// A flat record written by Settings_e as one line in a fixed field order. Settings_e.Save
        /// and Settings_e.ReadAsync must list the fields in the same order, so a new property has
        /// to be added to both at the same position.
        /// </summary>
        public class ItemSettingsModel
        {
            /// <summary>
            /// With these starting values, a fresh model saves as ";;;0;0;0;0;0;0;0": three empty
            /// texts followed by seven zeros.
            /// </summary>
            public ItemSettingsModel()
            {
                _IP = "" ;
                _Port = "" ;
                _iotName = "" ;
                _AnalogInterVal = 0 ;
                _Calibration = 0 ;
                _Dekadika = 0 ;
                _Katofli = 0 ;
                _Chip = 0 ;
                _Data = 0 ;
                _Lang = 0 ;
            }
            private string _IP ;
            public string IP { 
                get { return this._IP ; }
                set { this._IP = value ; }
            }
            private string _Port ;
            public string Port { 
                get { return this._Port ; }
                set { this._Port = value ; }
            }
            private string _iotName ;
            public string iotName { 
                get { return this._iotName ; }
                set { this._iotName = value ; }
            }
            private int _AnalogInterVal ;
            public int AnalogInterVal { 
                get { return this._AnalogInterVal ; }
                set { this._AnalogInterVal = value ; }
            }
            private double _Calibration ;
            public double Calibration { 
                get { return this._Calibration ; }
                set { this._Calibration = value ; }
            }
            private int _Dekadika ;
            public int Dekadika { 
                get { return this._Dekadika ; }
                set { this._Dekadika = value ; }
            }
            private double _Katofli ;
            public double Katofli { 
                get { return this._Katofli ; }
                set { this._Katofli = value ; }
            }
            private int _Chip ;
            public int Chip { 
                get { return this._Chip ; }
                set { this._Chip = value ; }
            }
            private int _Data ;
            public int Data { 
                get { return this._Data ; }
                set { this._Data = value ; }
            }
            private int _Lang ;
            public int Lang { 
                get { return this._Lang ; }
                set { this._Lang = value ; }
            }
        }
        /// <summary>
        /// The public entry point for the single-line settings file. It keeps the model between
        /// calls and creates a new Settings_e for each operation.
        /// </summary>
        public class Settings
        {
            public Settings()
            {
                Fields = new ItemSettingsModel() ;
            }

            private ItemSettingsModel _fields ;
            public ItemSettingsModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }

            /// <summary>
            /// Passes its own model object to the partner by reference, because the model is a
            /// class, and returns the partner's result unchanged.
            /// </summary>
            public async Task<bool> Save()
            {
                Settings_e file_db = new Settings_e() ;
                file_db.Fields =  this._fields ;
                bool success = await file_db.Save() ;
                if ( success )
                    return true ;
                else
                    return false ;
            }

            
            /// <summary>
            /// _fields is replaced only when the partner reports success. A failed or empty read
            /// therefore leaves this object's model as it was, even if the partner's own model was
            /// partly filled before the failure.
            /// </summary>
            public async Task<bool> ReadAsync()
            {
                Settings_e file_db = new Settings_e() ;
                bool success = await file_db.ReadAsync() ;
                if ( success )
                {
                    _fields = file_db.Fields ;

                    return true ;
                }
                else
                    return false ;
            }
        }
        /// <summary>
        /// Owns the file name and the text format. Save joins ten values with ";", and ReadAsync
        /// takes them off the front of the text one at a time.
        /// </summary>
        private class Settings_e
        {
            private ItemSettingsModel _fields ;
            /// <summary>
            /// A bare file name, resolved against the app's LocalFolder when saving.
            /// </summary>
            private string FileName = "ZalsaTra_setup.txt"  ;
            public Settings_e()
            {
                Fields = new ItemSettingsModel() ;
            }
            public ItemSettingsModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }
            
            /// <summary>
            /// Returns true only after the text has been written. Any exception, such as a null
            /// model or a storage error, gives false.
            /// </summary>
            public async Task<bool> Save()
            {
                try
                {
                    Windows.Storage.StorageFolder storageFolder =
                            Windows.Storage.ApplicationData.Current.LocalFolder;
                    // ReplaceExisting overwrites any earlier file, so the file always holds
                    // exactly the values of the last save.
                    Windows.Storage.StorageFile storageFile =
                            await storageFolder.CreateFileAsync(FileName, Windows.Storage.CreationCollisionOption.ReplaceExisting);

                    // Builds ten values with nine separators and no trailing ";". IP, Port and
                    // iotName must not contain ";", because the reader splits on the first ";"
                    // each time. Numbers use the current culture's ToString, and the reader parses
                    // them with Convert in the current culture.
                    string strTosave = _fields.IP + ";" +
                        _fields.Port + ";" +
                        _fields.iotName + ";" +
                        _fields.AnalogInterVal.ToString() + ";" +
                        _fields.Calibration.ToString() + ";" +
                        _fields.Dekadika.ToString() + ";" +
                        _fields.Katofli.ToString() + ";" +
                        _fields.Chip.ToString() + ";" +
                        _fields.Data.ToString() + ";" +
                        _fields.Lang.ToString() ;

                    await Windows.Storage.FileIO.WriteTextAsync(storageFile, strTosave);

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Fills the partner's model from the saved line. Text fields are taken as they are;
            /// each numeric field gets its own try block with a fallback value. Returns false for
            /// empty text or when any separator step fails.
            /// </summary>
            public async Task<bool> ReadAsync()
            {
                try
                {
                    // The file text comes from this helper. Its result is treated as empty when no
                    // settings have been saved.
                    UWPFrameWork.UWPFrameWork uwp =  new  UWPFrameWork.UWPFrameWork() ;
                    string strReaded = await uwp.ReadTextToFileAsync(FileName);
                    // Empty text returns false, and the model keeps its constructor values.
                    if (strReaded.Length > 0)
                    {
                        // Takes the text before the first ";". If there is no ";", IndexOf returns
                        // -1, Substring throws, and the outer catch returns false.
                        _fields.IP = strReaded.Substring(0, strReaded.IndexOf(";"));
                        // Keeps everything after the first ";": the length is the total minus the
                        // prefix minus one for the separator. For "a;b;c", IndexOf is 1, so
                        // Substring(2, 5 - 1 - 1) gives "b;c".
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        _fields.Port = strReaded.Substring(0, strReaded.IndexOf(";"));
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        _fields.iotName = strReaded.Substring(0, strReaded.IndexOf(";"));
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        // Only a bad value is covered here. Empty text, non-numeric text, or a
                        // number outside the Int16 range (-32768 to 32767) sets 100. If the ";"
                        // itself is missing, the next separator step throws and the whole read
                        // returns false.
                        try
                        {
                            _fields.AnalogInterVal = System.Convert.ToInt16(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.AnalogInterVal = 100 ;
                        }
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        try
                        {
                            _fields.Calibration = System.Convert.ToDouble(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.Calibration = 19.53125 ;
                        }
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        try
                        {
                            // Int16 parsing again, so values above 32767 fall back to 0 even
                            // though the property is an int.
                            _fields.Dekadika = System.Convert.ToInt16(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.Dekadika = 0 ;
                        }
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        
                        try
                        {
                            // A double field like Calibration, but its fallback is 0.
                            _fields.Katofli = System.Convert.ToDouble(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.Katofli = 0 ;
                        }
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        
                        try
                        {
                            // Same Int16 parse with a fallback of 0.
                            _fields.Chip = System.Convert.ToInt16(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.Chip = 0 ;
                        }
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        try
                        {
                            // Same Int16 parse with a fallback of 0.
                            _fields.Data = System.Convert.ToInt16(strReaded.Substring(0, strReaded.IndexOf(";")));
                        }
                        catch
                        {
                            _fields.Data = 0 ;
                        }
                        // After this step only the last field is left, with no separator after it.
                        strReaded = strReaded.Substring(strReaded.IndexOf(";") + 1, strReaded.Length - strReaded.Substring(0, strReaded.IndexOf(";")).Length - 1) ;
                        try
                        {
                            // Parses the whole remainder. Any extra text saved after Lang makes
                            // the parse fail, and Lang becomes 0.
                            _fields.Lang = System.Convert.ToInt16(strReaded);
                        }
                        catch
                        {
                            _fields.Lang = 0 ;
                        }
                        
                        // Success is reported even when some numeric fields fell back to their
                        // defaults.
                        return true;
                        
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            
        }
        /// <summary>
        /// XmlSerializer stores each public read/write property as an element named after the
        /// property. Renaming a property means older files no longer fill it, and it keeps its
        /// constructor value.
        /// </summary>
        public class ItemDefaultModel
        {
            /// <summary>
            /// XmlSerializer calls this constructor first and then sets only the elements present
            /// in the file. These values are what missing elements keep.
            /// </summary>
            public ItemDefaultModel()
            {
                _pin1 = 0 ;
                _limit1 = 0 ;
                _pin2 = 0 ;
                _limit2 = 0 ;
                _pin3 = 0 ;
                _limit3 = 0 ;
                _pin4 = 0 ;
                _limit4 = 0 ;
                _Open = 0 ;
                _Close = 0 ;
                _pinA = 0 ;
                _limitA = 0 ;
                _pinC = 0 ;
                _description = "" ;
            }
            private string _description ;
            public string description { 
                get { return this._description ; }
                set { this._description = value ; }
            }
            private int _Open ;
            public int Open { 
                get { return this._Open ; }
                set { this._Open = value ; }
            }
            private int _Close ;
            public int Close { 
                get { return this._Close ; }
                set { this._Close = value ; }
            }
            private int _pinA ;
            public int pinA { 
                get { return this._pinA ; }
                set { this._pinA = value ; }
            }
            private int _limitA ;
            public int limitA { 
                get { return this._limitA ; }
                set { this._limitA = value ; }
            }
            private int _pinC ;
            public int pinC { 
                get { return this._pinC ; }
                set { this._pinC = value ; }
            }
            private int _pin1 ;
            public int pin1 { 
                get { return this._pin1 ; }
                set { this._pin1 = value ; }
            }
            private double _limit1 ;
            public double limit1 { 
                get { return this._limit1 ; }
                set { this._limit1 = value ; }
            }
            private int _pin2 ;
            public int pin2 { 
                get { return this._pin2 ; }
                set { this._pin2 = value ; }
            }
            private double _limit2 ;
            public double limit2 { 
                get { return this._limit2 ; }
                set { this._limit2 = value ; }
            }
            private int _pin3 ;
            public int pin3 { 
                get { return this._pin3 ; }
                set { this._pin3 = value ; }
            }
            private double _limit3 ;
            public double limit3 { 
                get { return this._limit3 ; }
                set { this._limit3 = value ; }
            }
            private int _pin4 ;
            public int pin4 { 
                get { return this._pin4 ; }
                set { this._pin4 = value ; }
            }
            private double _limit4 ;
            public double limit4 { 
                get { return this._limit4 ; }
                set { this._limit4 = value ; }
            }
        }
        /// <summary>
        /// The public entry point for the XML defaults file. Like Settings, it creates a new
        /// Default_e for each call and copies the model back only after a successful read.
        /// </summary>
        public class Default
        {
            public Default()
            {
                Fields = new ItemDefaultModel() ;
            }

            private ItemDefaultModel _fields ;
            public ItemDefaultModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }

            /// <summary>
            /// Passes its model to the partner by reference and returns the partner's result.
            /// </summary>
            public async Task<bool> Save()
            {
                Default_e file_db = new Default_e() ;
                file_db.Fields =  this._fields ;
                bool success = await file_db.Save() ;
                if ( success )
                    return true ;
                else
                    return false ;
            }

            
            /// <summary>
            /// On success _fields becomes the newly deserialized object, so earlier references to
            /// the old model are not updated.
            /// </summary>
            public async Task<bool> ReadAsync()
            {
                Default_e file_db = new Default_e() ;
                bool success = await file_db.ReadAsync() ;
                if ( success )
                {
                    _fields = file_db.Fields ;

                    return true ;
                }
                else
                    return false ;
            }
        }
        /// <summary>
        /// Stores an ItemDefaultModel as an XmlSerializer document in its own file in LocalFolder.
        /// </summary>
        private class Default_e
        {
            private ItemDefaultModel _fields ;
            private string FileName = "ZalsaTra_default.txt"  ;
            public Default_e()
            {
                Fields = new ItemDefaultModel() ;
            }
            public ItemDefaultModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }
            
            /// <summary>
            /// Returns true after the XML text is written. Any failure in getting the file,
            /// serializing or writing gives false.
            /// </summary>
            public async Task<bool> Save()
            {
                try
                {
                    Windows.Storage.StorageFolder storageFolder =
                            Windows.Storage.ApplicationData.Current.LocalFolder;
                    Windows.Storage.StorageFile storageFile = null ;

                    // Opens the file if it exists and creates it otherwise. Opening does not clear
                    // it; the full rewrite below replaces its old content.
                    try
                    {
                        storageFile = await storageFolder.GetFileAsync(FileName);
                    }
                    catch
                    {
                        storageFile = await storageFolder.CreateFileAsync(FileName, Windows.Storage.CreationCollisionOption.ReplaceExisting);
                    }

                    // Serializes into memory first, so nothing is written unless serialization
                    // succeeds.
                    XmlSerializer x = new XmlSerializer(typeof(ItemDefaultModel)) ;
                    StringWriter writer = new StringWriter();
                    x.Serialize(writer, _fields) ;
                    // Writes through the file's path with System.IO. The whole file is replaced by
                    // the new document.
                    File.WriteAllText(storageFile.Path, writer.ToString());

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Returns false for empty text and for any read or XML error. The partner's model is
            /// then left as it was.
            /// </summary>
            public async Task<bool> ReadAsync()
            {
                try
                {
                    UWPFrameWork.UWPFrameWork uwp =  new  UWPFrameWork.UWPFrameWork() ;
                    string strReaded = await uwp.ReadTextToFileAsync(FileName) ;
                    if (strReaded.Length > 0)
                    {
                        XmlSerializer oSerializer = new XmlSerializer(typeof(ItemDefaultModel));
                        using (StringReader sr = new StringReader(strReaded))
                        {
                            // Malformed XML, or a root element that does not match the type, makes
                            // Deserialize throw; the catch turns that into false.
                            _fields = (ItemDefaultModel)oSerializer.Deserialize(sr);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            
        }
        /// <summary>
        /// Every value is a string because the recipe table's columns are strings. The limits start
        /// as "0", the same value ReadAsync uses when an id is not found.
        /// </summary>
        public class ItemSPrFlModel
        {
            public ItemSPrFlModel()
            {
                _id = "" ;
                _limit1 = "0" ;
                _limit2 = "0" ;
                _limit3 = "0" ;
                _limit4 = "0" ;
            }
            private string _id ;
            public string id { 
                get { return this._id ; }
                set { this._id = value ; }
            }
            private string _limit1 ;
            public string limit1 { 
                get { return this._limit1 ; }
                set { this._limit1 = value ; }
            }
            private string _limit2 ;
            public string limit2 { 
                get { return this._limit2 ; }
                set { this._limit2 = value ; }
            }
            private string _limit3 ;
            public string limit3 { 
                get { return this._limit3 ; }
                set { this._limit3 = value ; }
            }
            private string _limit4 ;
            public string limit4 { 
                get { return this._limit4 ; }
                set { this._limit4 = value ; }
            }
        }
        /// <summary>
        /// The public entry point for the recipe table. Each call uses a new SPrFl_e, so the file
        /// holds all state between calls. CreateAsync must have made the file before InsertAsync
        /// can add rows.
        /// </summary>
        public class SPrFl
        {
            public SPrFl()
            {
                Fields = new ItemSPrFlModel() ;
            }

            private ItemSPrFlModel _fields ;
            public ItemSPrFlModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }

            /// <summary>
            /// Replaces the whole recipe file with a table holding only this model's row.
            /// </summary>
            public async Task<bool> CreateAsync()
            {
                SPrFl_e file_db = new SPrFl_e() ;
                file_db.Fields =  this._fields ;
                bool success = await file_db.CreateAsync() ;
                if ( success )
                    return true ;
                else
                    return false ;
            }

            /// <summary>
            /// Adds this model as a new row. Ids are not checked, so the same id can be inserted
            /// twice.
            /// </summary>
            public async Task<bool> InsertAsync()
            {
                SPrFl_e file_db = new SPrFl_e() ;
                file_db.Fields =  this._fields ;
                bool success = await file_db.InsertAsync() ;
                if ( success )
                    return true ;
                else
                    return false ;
            }

            /// <summary>
            /// Removes every row whose id equals idToDelete. Returns true even when no row matched
            /// or the file is missing.
            /// </summary>
            public async Task<bool> DeleteAsync(string idToDelete)
            {
                SPrFl_e file_db = new SPrFl_e() ;
                file_db.Fields =  this._fields;
                bool success = await file_db.DeleteAsync(idToDelete) ;
                if ( success )
                    return true ;
                else
                    return false ;
            }
            
            /// <summary>
            /// The argument is matched against the id column. On success the model holds the
            /// matching row, or the id with "0" limits when nothing matched.
            /// </summary>
            public async Task<bool> ReadAsync(string description)
            {
                SPrFl_e file_db = new SPrFl_e() ;
                bool success = await file_db.ReadAsync(description) ;
                if ( success )
                {
                    _fields = file_db.Fields ;

                    return true ;
                }
                else
                    return false ;
            }
            
            /// <summary>
            /// Returns all stored rows, or an empty table with no columns when the file cannot be
            /// read.
            /// </summary>
            public async Task<DataTable> ReadZoomAsync()
            {
                SPrFl_e file_db = new SPrFl_e() ;
                return await file_db.ReadZoomAsync() ;
            }
        }
        /// <summary>
        /// Stores recipe rows as DataSet XML. Each method reads or rewrites the whole file, and
        /// none keeps rows in memory between calls.
        /// </summary>
        private class SPrFl_e
        {
            private ItemSPrFlModel _fields ;
            private string FileName = "ZalsaTra_recipes.txt"  ;
            public SPrFl_e()
            {
                Fields = new ItemSPrFlModel() ;
            }
            public ItemSPrFlModel Fields { 
                get { return this._fields ; }
                set { this._fields = value ; }
            }
            
            /// <summary>
            /// ReplaceExisting throws away any earlier rows, so the file ends up with exactly one
            /// row.
            /// </summary>
            public async Task<bool> CreateAsync()
            {
                try
                {
                    StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                    StorageFile s_file =
                        await localFolder.CreateFileAsync(FileName, Windows.Storage.CreationCollisionOption.ReplaceExisting);

                    DataSet ds = new DataSet() ;
                    
                    // The table name and the five string columns here set the format that
                    // InsertAsync, DeleteAsync and ReadAsync rely on.
                    DataTable dt = new DataTable("Recipes") ;
                    dt.Columns.Add(new DataColumn("id", typeof(string))) ;
                    dt.Columns.Add(new DataColumn("limit1", typeof(string))) ;
                    dt.Columns.Add(new DataColumn("limit2", typeof(string))) ;
                    dt.Columns.Add(new DataColumn("limit3", typeof(string))) ;
                    dt.Columns.Add(new DataColumn("limit4", typeof(string))) ;
                    
                    DataRow dr = dt.NewRow() ;
                    dr["id"] = _fields.id ;
                    dr["limit1"] = _fields.limit1 ;
                    dr["limit2"] = _fields.limit2 ;
                    dr["limit3"] = _fields.limit3 ;
                    dr["limit4"] = _fields.limit4 ;
                    dt.Rows.Add(dr) ;

                    ds.Tables.Add(dt) ;
                    // Written without a schema, so later ReadXml calls infer the columns from the
                    // elements, as strings.
                    ds.WriteXml(s_file.Path) ;
                    
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// GetFileAsync throws when the file does not exist, which returns false. CreateAsync
            /// has to run first.
            /// </summary>
            public async Task<bool> InsertAsync()
            {
                try
                {
                    StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                    StorageFile s_file = 
                        await localFolder.GetFileAsync(FileName);
                    
                    DataSet ds = new DataSet() ;
                    // Tables[0] is the single recipe table read back from the file. The new row's
                    // columns come from that read.
                    ds.ReadXml(s_file.Path) ;
                    
                    DataRow dr = ds.Tables[0].NewRow() ;
                    dr["id"] = _fields.id ;
                    dr["limit1"] = _fields.limit1 ;
                    dr["limit2"] = _fields.limit2 ;
                    dr["limit3"] = _fields.limit3 ;
                    dr["limit4"] = _fields.limit4 ;
                    ds.Tables[0].Rows.Add(dr) ;
                    // Rewrites the whole file, now including the appended row.
                    ds.WriteXml(s_file.Path) ;
                    
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Walks the rows and deletes each match, rewriting the file after every deletion.
            /// </summary>
            public async Task<bool> DeleteAsync(string idToDelete)
            {
                try
                {
                    // A missing or unreadable file gives an empty table. The loop then does
                    // nothing and the method still returns true.
                    DataTable dt = await ReadZoomAsync() ;
                    
                    // Walking backward keeps the indexes still to be visited valid, even if Delete
                    // takes the row out of Rows at once.
                    for (int i = dt.Rows.Count - 1; i >= 0; i--)
                    {
                        if (dt.Rows[i]["id"].ToString().Equals(idToDelete))
                        {
                            dt.Rows[i].Delete() ;
                            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                            StorageFile s_file =
                                await localFolder.GetFileAsync(FileName);
                            // Writes the table with its schema inline. Later ReadXml calls then
                            // take the column types from the file instead of inferring them.
                            dt.WriteXml(s_file.Path, XmlWriteMode.WriteSchema) ;
                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Looks up one recipe by exact, case-sensitive id. Returns true whether or not a row
            /// was found, and false only when an exception escapes.
            /// </summary>
            public async Task<bool> ReadAsync(string idToFind)
            {
                try
                {
                    // The defaults are set before searching, so a missing id or missing file
                    // leaves the requested id with "0" limits.
                    _fields.id = idToFind ;
                    _fields.limit1 = "0" ;
                    _fields.limit2 = "0" ;
                    _fields.limit3 = "0" ;
                    _fields.limit4 = "0" ;
                    
                    DataTable dt = await ReadZoomAsync() ;

                    // The whole table is scanned without stopping. With duplicate ids, the last
                    // matching row wins.
                    for (int i=0; i<dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["id"].ToString().Equals(idToFind))
                        {
                            _fields.id = dt.Rows[i]["id"].ToString() ;
                            _fields.limit1 = dt.Rows[i]["limit1"].ToString() ;
                            _fields.limit2 = dt.Rows[i]["limit2"].ToString() ;
                            _fields.limit3 = dt.Rows[i]["limit3"].ToString() ;
                            _fields.limit4 = dt.Rows[i]["limit4"].ToString() ;
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Any failure gives a new empty DataTable: a missing file, bad XML, or a file with no
            /// tables (Tables[0] throws). Callers that loop over Rows then simply see no rows.
            /// </summary>
            public async Task<DataTable> ReadZoomAsync()
            {
                try
                {
                    StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                    StorageFile s_file =
                        await localFolder.GetFileAsync(FileName);
                    DataSet ds = new DataSet() ;
                    ds.ReadXml(s_file.Path) ;
                    return ds.Tables[0] ;
                }
                catch
                {
                    return new DataTable() ;
                }
            }
            
        }
    }
}
