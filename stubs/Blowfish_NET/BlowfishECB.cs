// Stand-in for the Blowfish_NET library, which no package provides: the constructor and Decrypt
// that License calls, handing the cipher work on to BouncyCastle's BlowfishEngine.
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Blowfish_NET
{
    /// <summary>
    /// Blowfish in ECB mode over 8-byte blocks.
    /// </summary>
    public class BlowfishECB
    {
        public const int BLOCK_SIZE = 8;
        readonly byte[] key;

        public BlowfishECB(byte[] key, int offset, int length)
        {
            this.key = new byte[length];
            System.Array.Copy(key, offset, this.key, 0, length);
        }

        /// <summary>
        /// Decrypts the whole blocks of count bytes; returns the number of bytes written.
        /// </summary>
        public int Decrypt(byte[] dataIn, int posIn, byte[] dataOut, int posOut, int count)
        {
            var engine = new BlowfishEngine();
            engine.Init(false, new KeyParameter(key));
            int blocks = count / BLOCK_SIZE;
            for (int i = 0; i < blocks; i++)
                engine.ProcessBlock(dataIn, posIn + i * BLOCK_SIZE, dataOut, posOut + i * BLOCK_SIZE);
            return blocks * BLOCK_SIZE;
        }
    }
}
