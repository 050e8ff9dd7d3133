/*
 * Reads and writes an encrypted JSON save file. Awake decrypts the file if it exists and passes
 * the text to the subclass, then always calls CompletedLoad. Save serializes the subclass data,
 * encrypts it, overwrites the file and calls CompletedSave. Both directions use the same AES key
 * and IV from the subclass.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

namespace UnityGame.Core
{
    /// <summary>
    /// セーブデータの基底クラス
    /// </summary>
    [System.Serializable]
    public abstract class SaveDataBase
    {
    }

    /// <summary>
    /// セーブシステム
    /// 起動時に読み込み、Save()でAES暗号化したJSONをファイルへ書き出す
    /// </summary>
    public abstract class SaveSystem : Singleton<SaveSystem>
    {
        protected abstract string AesIV { get; }
        protected abstract string AesKey { get; }
        protected abstract SaveDataBase _AppData { get; }

        protected abstract void LoadJson(string json);
        protected abstract void CompletedLoad();
        protected abstract void CompletedSave();

        /// <summary>
        /// Load and save use the same path.
        /// </summary>
        private static string FilePath => Utility.Utility.GetPath("save.dat");

        void Awake()
        {
            if (File.Exists(FilePath))
            {
                LoadJson(Encoding.UTF8.GetString(Crypt(File.ReadAllBytes(FilePath), false)));
            }
            CompletedLoad();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Creates the folder on the first save so the write does not fail.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllBytes(FilePath, Crypt(Encoding.UTF8.GetBytes(JsonMapper.ToJson(_AppData)), true));
            CompletedSave();
        }

        private byte[] Crypt(byte[] data, bool isEncrypt)
        {
            using (var aes = Aes.Create())
            {
                // The UTF-8 bytes must be a valid AES length (16, 24 or 32 for the key and 16 for
                // the IV), or the assignment throws.
                aes.Key = Encoding.UTF8.GetBytes(AesKey);
                aes.IV = Encoding.UTF8.GetBytes(AesIV);
                using (var t = isEncrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return t.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }
    }
}
