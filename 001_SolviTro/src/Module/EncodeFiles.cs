/*
 * Encrypts one file into a container and restores it into a folder. The output starts with a plain
 * 16-byte salt and 16-byte IV, followed by an AES-256-CBC stream holding a second 16-byte salt, a
 * header with the source's three timestamps and UTF-8 file name, and then the file data. Inside
 * the cipher, the header and the data are also XORed with a 4096-byte pad derived from the
 * password and the second salt, restarting at pad index 0 for each 4096-byte chunk of data.
 * Decoding reads the same layout in the same order, writes into temp.temp in the target folder,
 * renames it to the stored name, restores the timestamps and reports failure as false.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SolviTro.Module
{
    public class EncodeFiles
    {
        #region 定数

        // キーの長さ
        private const int KEY_SIZE = 256;

        // ブロックの長さ
        private const int BLOCK_SIZE = 128;

        // 転送バッファの長さ
        private const int BUFFER_SIZE = 4096;

        // SALTの長さ
        private const int SALT_SIZE = 16;

        #endregion 定数

        #region 暗号化関連

        /// <summary>
        /// SALTを得る
        /// </summary>
        private static byte[] GetSalt()
        {
            // マウスの座標を取得
            System.Drawing.Point mousePoint = System.Windows.Forms.Control.MousePosition;

            // 現在日時をticksで現在日時を取得
            long nowTimeTicks = DateTime.Now.Ticks;

            // Rfc2898DeriveBytesに渡すパスワードを作る
            var pass = string.Format("{0}{1}{2}",
                nowTimeTicks, mousePoint.X, mousePoint.Y);

            // Rfc2898DeriveBytesでSALTを作る
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(pass, SALT_SIZE);
            // The (string, int) constructor fills Salt with SALT_SIZE random bytes, and only that
            // salt is returned.
            return rfc.Salt;
        }

        /// <summary>
        /// PasswordBasedKeyDerivationにてパスワードより暗号化キーを得る
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="salt">SALT</param>
        /// <returns>指定したパスワードと紐づいた暗号化キー</returns>
        private static byte[] GetKeyFromPassword(string password, byte[] salt)
        {
            Rfc2898DeriveBytes rfc;

            // パスワード、Saltよりキーを生成するクラス
            rfc = new Rfc2898DeriveBytes(password, salt);

            // 生成回数を設定
            rfc.IterationCount = 1000;

            // KEY_SIZE / 8 = 32 bytes, the AES-256 key; the same password and salt always give the
            // same bytes, which is how decoding rebuilds the key from the stored salt.
            byte[] bs = rfc.GetBytes(KEY_SIZE / 8);
            return bs;
        }

        /// <summary>
        /// ファイルヘッダー部用暗号化のSALTを得る
        /// </summary>
        private static byte[] GetAnotherSalt()
        {
            // 現在日時をticksで現在日時を取得
            long nowTimeTicks = DateTime.Now.Ticks;

            // Rfc2898DeriveBytesでSALTを作る
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(nowTimeTicks.ToString(), SALT_SIZE);
            return rfc.Salt;
        }

        /// <summary>
        /// ファイルヘッダー部用の暗号化キー。
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="salt">SALT</param>
        /// <returns>指定したパスワードと紐づいた暗号化キー</returns>
        private static byte[] GetAnotherKeyFromPassword(string password, byte[] salt)
        {
            Rfc2898DeriveBytes rfc;

            // パスワード、Saltよりキーを生成するクラス
            rfc = new Rfc2898DeriveBytes(password, salt);

            // 生成回数を設定
            rfc.IterationCount = 1000;

            // Returns BUFFER_SIZE = 4096 bytes, one pad byte for each position of the transfer
            // buffer, so a full data chunk uses pad indices 0 to 4095.
            return rfc.GetBytes(BUFFER_SIZE);
        }

        /// <summary>
        /// パスワードに基づいてIVを作成する
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <returns>パスワードから作られたIV</returns>
        private static byte[] GetIVFromPassword(string password)
        {
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, GetSalt());

            // 生成回数を設定
            rfc.IterationCount = 1000 + DateTime.Now.Millisecond;

            // 16 bytes, one AES block, used as the IV; it varies with the random salt and is
            // stored in clear so decoding reads it back instead of deriving it.
            return rfc.GetBytes(SALT_SIZE);
        }

        /// <summary>
        /// 暗号化復号化の対象となるファイルのファイル情報をバイト配列に変換する
        /// </summary>
        /// <param name="srcFilePath">暗号化復号化の対象となるファイルのパス</param>
        /// <returns>ファイル情報を示すバイト配列</returns>
        private static byte[] GetEncodeFileInfo(string srcFilePath, byte[] key)
        {
            // 対象となるソースファイルの情報を取得
            System.IO.FileInfo fi = new System.IO.FileInfo(srcFilePath);

            //ファイル作成時刻
            long creationTime = fi.CreationTime.Ticks;

            // ファイル最終アクセス時刻
            long lastAccessTime = fi.LastAccessTime.Ticks;

            // ファイル最終書込み時刻
            long lastWriteTime = fi.LastWriteTime.Ticks;

            // ファイル名の取得
            string fileName = fi.Name;
            byte[] fileNameBytes = Encoding.UTF8.GetBytes(fileName);
            int fileNameLength = fileNameBytes.Length;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // Layout: three 8-byte tick counts, a 4-byte name length, then the name bytes, so
            // "a.txt" gives 8+8+8+4+5 = 33 bytes; BitConverter uses machine byte order, and
            // GetDecodeFileInfo reads it back the same way.
            ms.Write(BitConverter.GetBytes(creationTime), 0, 8);
            ms.Write(BitConverter.GetBytes(lastAccessTime), 0, 8);
            ms.Write(BitConverter.GetBytes(lastWriteTime), 0, 8);
            ms.Write(BitConverter.GetBytes(fileNameLength), 0, 4);
            ms.Write(fileNameBytes, 0, fileNameLength);

            // バイト配列に変換
            byte[] bs = ms.ToArray();

            // ファイル情報(ファイル名を含む)をキーとの排他的論理和で暗号化
            for (int i = 0; i < bs.Length; i++)
            {
                // Pad indices 0 to length-1 mask the fixed fields and the name together;
                // GetDecodeFileInfo undoes this with the same indices.
                bs[i] ^= key[i];
            }

            return bs;
        }

        /// <summary>
        /// ファイルを暗号化する
        /// </summary>
        /// <param name="srcFilePath">暗号化するファイルのパス</param>
        /// <param name="destFilePath">暗号化されたファイルを書き込むパス</param>
        /// <param name="password">パスワード</param>
        public static void EncodeFile(string srcFilePath, string destFilePath, string password)
        {
            // パスワードよりキーを作成
            byte[] salt = GetSalt();
            // The salt and IV are generated first because both are written in clear ahead of the
            // encrypted part.
            byte[] key = GetKeyFromPassword(password, salt);
            byte[] initializationVector = GetIVFromPassword(password);

            // ターゲットファイルを暗号化して保存する
            using var aesManaged = new AesManaged();
            aesManaged.KeySize = KEY_SIZE;
            aesManaged.BlockSize = BLOCK_SIZE;
            aesManaged.Mode = CipherMode.CBC;
            aesManaged.Key = key;
            aesManaged.IV = initializationVector;
            // ISO10126 padding fills the final block with random bytes and puts the pad length in
            // the last byte; DecodeFileOrThrow sets the same mode.
            aesManaged.Padding = PaddingMode.ISO10126;
            var encryptor = aesManaged.CreateEncryptor(aesManaged.Key, aesManaged.IV);
            // 書き込むファイル
            using var destStream = new FileStream(destFilePath, FileMode.Create, FileAccess.Write);

            // Saltを出力に入れる(非暗号化)
            destStream.Write(salt, 0, SALT_SIZE);

            // initialization Vectorを出力に入れる(非暗号化)
            destStream.Write(aesManaged.IV, 0, SALT_SIZE);

            // Everything written through cryptStream is encrypted and follows the 32 clear bytes;
            // the using declarations dispose it before destStream, which flushes the final padded
            // block into the file.
            using var cryptStream = new CryptoStream(destStream, encryptor, CryptoStreamMode.Write);
            // 暗号化するファイル
            using var srcStream = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read);
            // 暗号化処理用のSALTを取得
            byte[] anotherSalt = GetAnotherSalt();

            // 暗号化処理用の暗号化キーを取得
            byte[] anotherSaltKey = GetAnotherKeyFromPassword(password, anotherSalt);

            // 暗号化処理用のSALTを出力に入れる
            cryptStream.Write(anotherSalt, 0, anotherSalt.Length);

            // ファイル情報の暗号化
            byte[] fileInfoBytes = GetEncodeFileInfo(srcFilePath, anotherSaltKey);

            // ファイル情報を出力に入れる
            cryptStream.Write(fileInfoBytes, 0, fileInfoBytes.Length);
            byte[] encodeBuffer = new byte[BUFFER_SIZE];

            while (true)
            {
                // ReadFully returns a short count only at end of file, so every chunk but the last
                // is exactly 4096 bytes, keeping the pad alignment that decoding repeats.
                int encodeBufferSize = ReadFully(srcStream, encodeBuffer, encodeBuffer.Length);
                for (int i = 0; i < encodeBufferSize; i++)
                {
                    encodeBuffer[i] ^= anotherSaltKey[i]; // 暗号化処理用の暗号化キーによる排他的論理和で簡易暗号化
                }

                // Tested after the XOR loop, which does nothing on a 0 count; an empty source
                // yields only the salts, IV and header.
                if (encodeBufferSize == 0)
                {
                    // 読み込むバイトが無くなったら処理を抜ける
                    break;
                }
                // ファイルを暗号化するために、暗号化クラスへバイトを渡す
                cryptStream.Write(encodeBuffer, 0, encodeBufferSize);
            }
        }

        #endregion 暗号化関連

        #region 復号化関連

        /// <summary>
        /// ストリームから count バイトを読み切る。返すのは読めたバイト数で、終端ではそれより少ない
        /// </summary>
        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0;
            int read;
            // Stream.Read may return fewer bytes than asked, as CryptoStream can, so this repeats
            // until count bytes are in or Read returns 0 at end of stream.
            while (total < count && (read = stream.Read(buffer, total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        /// <summary>
        /// ファイル情報を示すバイト配列からファイル情報クラスを作成する
        /// </summary>
        /// <param name="cryptoStream">暗号化されたソースファイルのストリーム</param>
        /// <param name="key">暗号化解除キー</param>
        /// <returns>ファイル情報</returns>
        private static DecodeFileInfo GetDecodeFileInfo(CryptoStream cryptoStream, byte[] key)
        {
            DecodeFileInfo fi = new DecodeFileInfo();
            // ファイル作成時刻、最終アクセス時刻、最終書込み時刻、ファイル名長さ
            var ms = new MemoryStream();
            byte[] bs = new byte[8];
            byte[] byteLength = new byte[4];

            // ソースファイルの該当箇所(ファイル作成時刻、最終アクセス時刻、最終書込み時刻、ファイル名長さ)を
            // MemoryStreamに書き込む
            int headerIndex = 0;
            // headerIndex sums the bytes read and is 28 after a complete fixed header; it is the
            // pad offset where the file name's XOR continues.
            headerIndex += ReadFully(cryptoStream, bs, 8);
            ms.Write(bs, 0, 8);

            headerIndex += ReadFully(cryptoStream, bs, 8);
            ms.Write(bs, 0, 8);

            headerIndex += ReadFully(cryptoStream, bs, 8);
            ms.Write(bs, 0, 8);

            headerIndex += ReadFully(cryptoStream, byteLength, 4);
            ms.Write(byteLength, 0, 4);

            byte[] encodeBuffer = ms.ToArray();

            // 上記で取得したバイト配列を暗号化解除キーと排他的論理和処理で暗号化を解除する
            for (int i = 0; i < encodeBuffer.Length; i++)
            {
                // Only the 28 fixed bytes are unmasked here, with pad indices 0 to 27.
                encodeBuffer[i] ^= key[i];
            }

            // ファイル作成時刻、最終アクセス時刻、最終書込み時刻、ファイル名長さを取得
            var ms2 = new System.IO.MemoryStream(encodeBuffer);
            ms2.Read(bs, 0, 8);
            fi.CreationTime = BitConverter.ToInt64(bs, 0);

            ms2.Read(bs, 0, 8);
            fi.LastAccessTime = BitConverter.ToInt64(bs, 0);

            ms2.Read(bs, 0, 8);
            fi.LastWriteTime = BitConverter.ToInt64(bs, 0);

            ms2.Read(byteLength, 0, 4);
            int fileNameLength = BitConverter.ToInt32(byteLength, 0);

            // ファイル名を取得
            byte[] name = new byte[fileNameLength];
            // The name follows the fixed header directly, and its length comes from the field just
            // unmasked.
            ReadFully(cryptoStream, name, fileNameLength);

            byte[] fileNameBytes = new MemoryStream(name).ToArray();
            for (int i = 0; i < fileNameBytes.Length; i++)
            {
                // A 5-byte name uses pad indices 28 to 32, the same positions the encoder used.
                fileNameBytes[i] ^= key[i + headerIndex];
            }
            // ファイル名を変換
            fi.FileName = System.Text.Encoding.UTF8.GetString(fileNameBytes);

            return fi;
        }

        public static bool DecodeFile(string srcFilePath, string destFolderPath, string password)
        {
            try
            {
                // Any exception during decoding, such as a rejected name, an existing target or a
                // cipher error, turns into false.
                DecodeFileOrThrow(srcFilePath, destFolderPath, password);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// ファイルを復号する
        /// </summary>
        /// <param name="srcFilePath">復号するファイルのパス</param>
        /// <param name="destFolderPath">復号されたファイルを書き込むフォルダのパス</param>
        /// <param name="password">パスワード</param>
        private static void DecodeFileOrThrow(string srcFilePath, string destFolderPath, string password)
        {
            // Key size, block size, mode and padding must match EncodeFile for the stream to
            // decrypt.
            using var aesManaged = new AesManaged();
            aesManaged.KeySize = KEY_SIZE;
            aesManaged.BlockSize = BLOCK_SIZE;
            aesManaged.Mode = CipherMode.CBC;
            aesManaged.Padding = PaddingMode.ISO10126;
            // 暗号化されたファイル
            using var srcStream = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read);
            // SALTを取得し、それよりキーを作成
            byte[] salt = GetSalt();
            // The buffer is overwritten with the first 16 bytes of the file, the salt EncodeFile
            // wrote in clear.
            ReadFully(srcStream, salt, SALT_SIZE);
            byte[] key = GetKeyFromPassword(password, salt);
            aesManaged.Key = key;

            // initialization Vectorを取得
            byte[] iv = new byte[SALT_SIZE];
            // The next 16 clear bytes are the IV.
            ReadFully(srcStream, iv, iv.Length);

            aesManaged.IV = iv;

            var decryptor = aesManaged.CreateDecryptor(aesManaged.Key, aesManaged.IV);
            // 復号化するストリーム
            using var cryptStream = new CryptoStream(srcStream, decryptor, CryptoStreamMode.Read);

            // フォルダを作成する
            if (!Directory.Exists(destFolderPath))
            {
                Directory.CreateDirectory(destFolderPath);
            }

            // 書き込むファイルのパス
            string tempFilePath = destFolderPath + @"\" + "temp.temp";
            // Reads from cryptStream start right after the clear 32 bytes, because srcStream is
            // already positioned there.
            string destFilePath = "";

            DecodeFileInfo decodeFileInfo = null;

            // 一時ファイルの作成
            using (var destStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
            {
                byte[] anotherSalt = new byte[SALT_SIZE];
                byte[] anotherSaltKeyBytes;

                // 暗号化処理用SALTを取得
                ReadFully(cryptStream, anotherSalt, SALT_SIZE);

                // 暗号化処理用の暗号化キーを取得
                anotherSaltKeyBytes = GetAnotherKeyFromPassword(password, anotherSalt);

                // ファイル情報を取得
                decodeFileInfo = GetDecodeFileInfo(cryptStream, anotherSaltKeyBytes);
                string decodeFileName = decodeFileInfo.FileName;
                // The stored name must be a bare file name: empty, ".", ".." or anything with a
                // directory part is rejected, so the output stays inside destFolderPath.
                if (string.IsNullOrEmpty(decodeFileName)
                    || decodeFileName != Path.GetFileName(decodeFileName)
                    || decodeFileName == "."
                    || decodeFileName == "..")
                {
                    throw new InvalidDataException();
                }
                destFilePath = destFolderPath + @"\" + decodeFileName;

                // 存在確認
                if (File.Exists(destFilePath))
                {
                    // An existing file with the stored name stops the decode with a message, and
                    // DecodeFile turns the IOException into false.
                    _ = MessageBox.Show("復号しようとしているファイルと同名のファイルがあるので処理ができません。");
                    throw new IOException(destFilePath);
                }

                //復号
                byte[] encodeBuffer = new byte[BUFFER_SIZE];
                while (true)
                {
                    // Reads the same 4096-byte chunks as the encoder wrote, so the pad restarts at
                    // index 0 in step with it.
                    int encodeBufferSize = ReadFully(cryptStream, encodeBuffer, encodeBuffer.Length);

                    for (int i = 0; i < encodeBufferSize; i++)
                    {
                        encodeBuffer[i] ^= anotherSaltKeyBytes[i]; // 暗号化処理用キーで復号化
                    }

                    if (encodeBufferSize == 0)
                    {
                        // 読み込むバイトが無くなったら処理を抜ける
                        break;
                    }
                    destStream.Write(encodeBuffer, 0, encodeBufferSize);
                }
            }

            // 一時ファイルから本来必要なファイルへ復元
            File.Move(tempFilePath, destFilePath);

            // ファイル情報を取得し、ファイル作成時刻、ファイル最終アクセス時刻、ファイル最終書込み時刻を本来のものに戻し、
            // ファイル情報を復元する
            var fi = new FileInfo(destFilePath);
            // Timestamps are set after destStream is closed and the file moved, so the final data
            // write cannot overwrite them.
            fi.CreationTime = new DateTime(decodeFileInfo.CreationTime);
            fi.LastAccessTime = new DateTime(decodeFileInfo.LastAccessTime);
            fi.LastWriteTime = new DateTime(decodeFileInfo.LastWriteTime);
        }

        /// <summary>
        /// 暗号化されたファイルのファイル情報を読み取るクラス
        /// </summary>
        public class DecodeFileInfo
        {
            /// <summary>
            /// Times are raw DateTime tick counts, as GetEncodeFileInfo stored them.
            /// </summary>
            public string FileName = "";
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
        }

        #endregion 復号化関連
    }
}
