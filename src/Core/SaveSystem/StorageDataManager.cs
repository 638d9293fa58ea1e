/*
 * Stores tagged game data in Steam Remote Storage or in a local file, passing the contents to and
 * from registered SaveEvent objects. Initialize stores the user and loads the settings file, then
 * the stats file inside the first load's callback. Load checks that a file exists, reads its
 * bytes, turns them into text and gives that text to the SaveEvent with the matching tag,
 * decrypting first if that event uses encryption. Save runs the same path in reverse: it collects
 * the event's text, may encrypt it, and writes it out. Each file operation logs an error and
 * returns without calling its callback until Initialize has run and Steamworks reports itself
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Steamworks;
using UnityEngine;

namespace RG.Core.SaveSystem
{
    /// <summary>
    /// Awake keeps one instance alive across scene loads, and other code reaches it through
    /// TheInstance.
    /// </summary>
    public class StorageDataManager : MonoBehaviour
    {
        /// <summary>
        /// Encrypt and Decrypt must use the same iteration count; if it changes, Decrypt fails on
        /// older saves and hands back the stored text unchanged.
        /// </summary>
        private const int Iterations = 555;
        public static StorageDataManager TheInstance;
        private const string NS_MOUNT_NAME = "RGCore";
        private ConsoleUser _consoleUser;

        public enum ESaveFileExists
        {
            Exists = 0,
            NotExists = 1,
            Damaged = 2
        }

        private bool _initialized;

        /// <summary>
        /// Lookups return the first entry whose DataTag matches, so only the first of any duplicate
        /// tags is ever used.
        /// </summary>
        public List<SaveEvent> SaveEventList = new List<SaveEvent>();
        private static string strPassword = "PASSWORD_PLACEHOLDER";
        private static string strSalt = "SALT_PLACEHOLDER";
        /// <summary>
        /// These names also serve as the SaveEvent tags in the Load and Save overloads that take
        /// only a file name.
        /// </summary>
        public static string SETTINGS_FILENAME = "settings";
        public static string STATS_FILENAME = "GlobalGameData";

        public ConsoleUser ConsoleUser
        {
            get { return _consoleUser; }
        }

        private void Awake()
        {
            if (TheInstance == null)
            {
                TheInstance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Debug.LogError("Other StorageDataManager on scene");
                // Only this component is destroyed, and TheInstance still refers to the first one.
                Destroy(this);
            }
        }

        /// <summary>
        /// If no event has a matching tag, nothing happens and no error is logged.
        /// </summary>
        private void NotifySaveEvent(string tag, string content)
        {
            foreach (var saveEvent in SaveEventList)
            {
                if (saveEvent.DataTag == tag)
                {
                    if (saveEvent.UseEncryption)
                    {
                        // If decryption fails, Decrypt returns its input, so the event gets the
                        // raw stored text.
                        content = Decrypt(content);
                    }

                    saveEvent.SetLoadedData(content);
                    saveEvent.SendData();
                    break;
                }
            }
        }

        private string CollectDataFromSaveEvent(string tag)
        {
            foreach (var saveEvent in SaveEventList)
            {
                if (saveEvent.DataTag == tag)
                {
                    string content;
                    content = saveEvent.CollectData();

                    if (saveEvent.UseEncryption)
                    {
                        content = Encrypt(content);
                    }

                    return content;
                }
            }

            // Save still writes this empty text, which makes a zero-length file; Load later reads
            // it without notifying any event.
            Debug.LogError("Unable to find SaveEventList with name=" + tag);
            return string.Empty;
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        public void Initialize(ConsoleUser cu, System.Action result)
        {
            _consoleUser = cu;
            // The flag is set before loading because every file operation refuses to run without
            // it.
            _initialized = true;
            Debug.Log("Storage data initialized with user id=" + cu.ConsolePlayerId);

            // result runs only after the stats load calls back, so if either load stops early,
            // result is never called.
            Load(SETTINGS_FILENAME, delegate { Load(STATS_FILENAME, result); });
        }

        public void Load(string fileName, System.Action result)
        {
            Load(fileName, fileName, result);
        }

        public void Load(string fileName, string saveEventTag, System.Action result)
        {
            ExistsAsync(fileName, delegate(ESaveFileExists existsResult)
            {
                if (existsResult == ESaveFileExists.Exists)
                {
                    LoadFromFileAsync(fileName, delegate(byte[] bytes)
                    {
                        var str = string.Empty;
                        // An empty file finishes the load without calling NotifySaveEvent.
                        if (bytes.Length > 0)
                        {
                            str = Encoding.ASCII.GetString(bytes);
                            NotifySaveEvent(saveEventTag, str);
                        }

                        result();
                    });
                }
                else if (existsResult == ESaveFileExists.NotExists)
                {
                    result();
                }
            });
        }

        public void Save(string fileName, System.Action success, System.Action failed, bool syncToCloud = true)
        {
            Save(fileName, fileName, success, failed, syncToCloud);
        }

        public void Save(string fileName, string saveEventTag, System.Action success, System.Action failed, bool syncToCloud = true) 
        {
            var content = CollectDataFromSaveEvent(saveEventTag);
            // Save encodes with ASCII, so Load decodes with ASCII as well; encrypted content is
            // base64 and fits within ASCII.
            var bytes = Encoding.ASCII.GetBytes(content);
            WriteToFileAsync(bytes, fileName, success, failed, syncToCloud);
        }

        void WriteToFileAsync(byte[] content, string fileName, System.Action success, System.Action failed, bool syncToCloud = true)
        {
            if (_initialized == false)
            {
                Debug.LogError("Storage data not initialized");
                return;
            }

            if (SteamManager.Initialized == false)
            {
                Debug.LogError("Steamworks not initialized");
                return;
            }

            // Cloud sync writes only to Steam Remote Storage; otherwise only the local file is
            // written.
            if (syncToCloud)
            {
                var result = SteamRemoteStorage.FileWrite(fileName, content, content.Length);
                if (result)
                {
                    if (success != null)
                    {
                        success();
                    }
                }
                else if (failed != null)
                {
                    failed();
                }
            }
            else
            {
                try
                {
                    File.WriteAllBytes(LocalPath(fileName), content);
                    // In this branch success and failed are called without a null check, so
                    // callers that pass syncToCloud false must supply both.
                    success();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                    failed();
                }
            }
        }

        /// <summary>
        /// Where a file saved without cloud sync is kept.
        /// </summary>
        private static string LocalPath(string fileName)
        {
            return Application.persistentDataPath + "//" + fileName;
        }

        private void LoadFromFileAsync(string fileName, System.Action<byte[]> result)
        {
            if (_initialized == false)
            {
                Debug.LogError("Storage data not initialized");
                return;
            }

            if (SteamManager.Initialized == false)
            {
                Debug.LogError("Steamworks not initialized");
                return;
            }

            var localPath = LocalPath(fileName);
            // The local copy is used when the cloud has no file or when the local file was written
            // later. Steam's timestamp is in seconds since the Unix epoch. Example: a cloud
            // timestamp of 1000 s and a local write 1200 s after the epoch selects the local file;
            // equal times select the cloud copy.
            if (File.Exists(localPath) && (!SteamRemoteStorage.FileExists(fileName) ||
                File.GetLastWriteTimeUtc(localPath) > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(SteamRemoteStorage.GetFileTimestamp(fileName))))
            {
                if (result != null)
                {
                    result(File.ReadAllBytes(localPath));
                }
                return;
            }

            var size = SteamRemoteStorage.GetFileSize(fileName);
            var data = new byte[size];
            // The returned byte count is stored in offset, but the whole buffer sized by
            // GetFileSize is passed on.
            var offset = SteamRemoteStorage.FileRead(fileName, data, size);

            if (result != null)
            {
                result(data);
            }
        }

        public void ExistsAsync(string fileName, System.Action<ESaveFileExists> result)
        {
            if (_initialized == false)
            {
                Debug.LogError("Storage data not initialized");
                return;
            }

            if(SteamManager.Initialized == false)
            {
                Debug.LogError("Steamworks not initialized");
                return;
            }

            // A file counts as existing if either the cloud store or the local folder has it.
            bool exists = SteamRemoteStorage.FileExists(fileName) || File.Exists(LocalPath(fileName));
            if (exists)
                result(ESaveFileExists.Exists);
            else
                result(ESaveFileExists.NotExists);
        }

        public void DeleteAsync(string fileName, System.Action result)
        {
            if (_initialized == false)
            {
                Debug.LogError("Storage data not initialized");
                return;
            }

            if (SteamManager.Initialized == false)
            {
                Debug.LogError("Steamworks not initialized");
                return;
            }

            // This deletes only the cloud copy; a local file at LocalPath stays in place.
            SteamRemoteStorage.FileDelete(fileName);

            if(result != null)
            {
                result();
            }
        }

        private static string Encrypt(string strPlain)
        {
            try
            {
                var objCryptoService = new DESCryptoServiceProvider();

                // A 64 bit key and IV is required for this provider.
                // Set secret key For DES algorithm.
                var objPwdDB = new Rfc2898DeriveBytes(strPassword, GetIV(), Iterations);
                // PBKDF2 turns the password into an 8-byte DES key, with the salt bytes as its
                // salt.
                var bytDerivedKey = objPwdDB.GetBytes(8); //dkLen
                //Set initialization vector.
                using (var ms = new MemoryStream())
                {
                    // The salt bytes also serve as the DES IV, so Decrypt can rebuild the key from
                    // the IV it reads back.
                    using (var cs = new CryptoStream(ms, objCryptoService.CreateEncryptor(bytDerivedKey, GetIV()),
                               CryptoStreamMode.Write))
                    {
                        // The IV is written straight to the memory stream ahead of the ciphertext,
                        // so the output is the IV followed by the encrypted UTF-8 bytes, then
                        // base64-encoded.
                        ms.Write(GetIV(), 0, GetIV().Length);

                        byte[] bytIn = Encoding.UTF8.GetBytes(strPlain);
                        cs.Write(bytIn, 0, bytIn.Length);
                        // The final padded block must be flushed before ms.ToArray; without it the
                        // last block would be missing.
                        cs.FlushFinalBlock();

                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception exE)
            {
                Debug.LogWarning("Encrypt Exception: " + exE);
                // On failure the text is returned unencrypted, and Save stores it as it is.
                return strPlain;
            }
        }

        private static byte[] GetIV()
        {
            // Each call returns a new array, so Decrypt can overwrite its copy without changing
            // what later calls get.
            var strTmp = Encoding.UTF8.GetBytes(strSalt);
            return strTmp;
        }

        private static string Decrypt(string strEncript)
        {
            try
            {
                var strTmp = Convert.FromBase64String(strEncript);

                using (var objMemStrm = new MemoryStream(strTmp))
                {
                    var objDESCrypto = new DESCryptoServiceProvider();

                    var ivArr = GetIV();
                    // This reads the leading IV bytes and moves the stream past them, so the
                    // CryptoStream begins at the ciphertext; the number of bytes read comes from
                    // the current salt's length.
                    objMemStrm.Read(ivArr, 0, ivArr.Length);

                    // The key is built from the IV read out of the data, the same bytes Encrypt
                    // used as its salt.
                    var objPwdDB = new Rfc2898DeriveBytes(strPassword, ivArr, Iterations);
                    var bytDerivedKey = objPwdDB.GetBytes(8); //dkLen

                    using (var objCryptoStream = new CryptoStream(objMemStrm,
                               objDESCrypto.CreateDecryptor(bytDerivedKey, ivArr), CryptoStreamMode.Read))
                    using (var objStrmReader = new StreamReader(objCryptoStream))
                    {
                        var strPlain = objStrmReader.ReadToEnd();

                        return strPlain;
                    }
                }
            }
            catch (Exception exD)
            {
                Debug.LogWarning("Decrypt Exception: " + exD);
                // Any input that is not valid base64 or does not decrypt is returned unchanged.
                return strEncript;
            }
        }
    }
}
