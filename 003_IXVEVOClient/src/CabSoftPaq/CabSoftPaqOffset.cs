namespace CabSoftPaq
{
    using System;
    using System.IO;

    /// <summary>
    /// Finds the cabinet that a SoftPaq executable carries after its program image.
    /// </summary>
    public static class CabSoftPaqOffset
    {
        // CFHEADER: "MSCF", a reserved zero field, the cabinet size at 8, the format version
        // (minor 3, major 1) at 24 and 25.
        private static readonly byte[] Signature = { 0x4D, 0x53, 0x43, 0x46, 0, 0, 0, 0 };
        private const int HeaderSize = 36;

        /// <summary>
        /// Gets the byte offset of the first cabinet inside the file.
        /// </summary>
        /// <param name="softPaqFile">The SoftPaq executable.</param>
        /// <param name="errorMessage">Why no offset was found; empty on success.</param>
        /// <returns>The offset, or -1 when the file holds no whole cabinet or cannot be read.</returns>
        public static long GetOffset(string softPaqFile, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                using (FileStream stream = File.OpenRead(softPaqFile))
                {
                    byte[] buffer = new byte[1 << 16];
                    long bufferStart = 0;
                    int count = 0;
                    while (true)
                    {
                        int read = stream.Read(buffer, count, buffer.Length - count);
                        count += read;
                        int i = 0;
                        for (; i + HeaderSize <= count; i++)
                        {
                            if (IsCabinetHeader(buffer, i, stream.Length - (bufferStart + i)))
                            {
                                return bufferStart + i;
                            }
                        }

                        if (read == 0)
                        {
                            break;
                        }

                        // Keep the bytes that may still begin a header.
                        Array.Copy(buffer, i, buffer, 0, count - i);
                        bufferStart += i;
                        count -= i;
                    }
                }

                errorMessage = "No cabinet was found in " + softPaqFile + ".";
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return -1;
        }

        private static bool IsCabinetHeader(byte[] buffer, int index, long bytesLeft)
        {
            for (int k = 0; k < Signature.Length; k++)
            {
                if (buffer[index + k] != Signature[k])
                {
                    return false;
                }
            }

            uint cabinetSize = BitConverter.ToUInt32(buffer, index + 8);
            return cabinetSize >= HeaderSize && cabinetSize <= bytesLeft && buffer[index + 24] == 3 && buffer[index + 25] == 1;
        }
    }
}
