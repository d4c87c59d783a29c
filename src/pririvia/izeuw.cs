/*
 * Holds a certificate chain as a list of raw byte blocks, either parsed from a received buffer or
 * encoded from a local CertificateChain using the TLS parameters. Both constructors set
 * certificatesLength, the size of all entries including their 3-byte length prefixes, which ihbac
 * and soemo rely on. soemo writes the 24-bit total, then each entry, and ihlwi turns the blocks
 * back into Certificate objects.
 */
using Rebex.Net;
using Rebex.Security.Certificates;
using System;
using System.Collections.Generic;

namespace pririvia
{
    internal class izeuw : yjfte
    {
        private List<ArraySlice<byte>> certificates;
        private int certificatesLength;

        public override int ihbac
        {
            get
            {
                // The 7 is the four bytes skipped after the base write plus the 3-byte total
                // length. For example, certificates of 100 and 200 bytes give 306 + 7 = 313.
                return certificatesLength + 7;
            }
        }

        public override void soemo(byte[] p0, int p1)
        {
            base.soemo(p0, p1);
            // This skips the same four leading bytes that the parsing constructor skips.
            p1 += 4;
            // The length is written as a big-endian 24-bit value, so 306 becomes 0x00, 0x01, 0x32.
            p0[p1] = (byte)(certificatesLength >> 16 & 255);
            p0[p1 + 1] = (byte)(certificatesLength >> 8 & 255);
            p0[p1 + 2] = (byte)(certificatesLength & 255);
            p1 += 3;
            for (int i = 0; i < certificates.Count; i++)
            {
                ArraySlice<byte> data = certificates[i];
                p0[p1] = (byte)(data.Count >> 16 & 255);
                p0[p1 + 1] = (byte)(data.Count >> 8 & 255);
                p0[p1 + 2] = (byte)(data.Count & 255);
                p1 += 3;
                // p0 must hold ihbac bytes from the starting offset, because every entry is copied
                // in here.
                data.CopyTo(new ArraySlice<byte>(p0, p1));
                p1 += data.Count;
            }
        }

        public CertificateChain ihlwi()
        {
            // An empty list returns null rather than an empty chain.
            if (certificates.Count == 0)
                return null;
            CertificateChain certificateChain = new CertificateChain();
            foreach (ArraySlice<byte> current in certificates)
            {
                Certificate certificate = new Certificate(current.ToArray());
                certificateChain.Add(certificate);
            }
            return certificateChain;
        }

        public izeuw(byte[] p0, int p1, int p2)
            : base(HandshakeType.Certificate)
        {
            // The message occupies p2 bytes from p1, and its first four bytes are skipped.
            int num = p1 + 4;
            if (p1 + p2 < num + 3)
                throw new TlsException(TlsAlertDescription.lsghb, StringUtil.Format("Invalid {0} message.", "Certificate"));
            int num2 = p0[num] * 65536 + p0[num + 1] * 256 + p0[num + 2];
            certificatesLength = num2;
            num += 3;
            int num3 = num + num2;
            certificates = new List<ArraySlice<byte>>();
            // Each entry is a 24-bit length followed by that many bytes, and any read past p1 + p2
            // throws TlsException.
            while (num < num3)
            {
                if (p1 + p2 < num + 3)
                    throw new TlsException(TlsAlertDescription.lsghb, StringUtil.Format("Invalid {0} message.", "Certificate"));
                num2 = p0[num] * 65536 + p0[num + 1] * 256 + p0[num + 2];
                if (p1 + p2 < num + 3 + num2 || num3 < num + 3 + num2)
                    throw new TlsException(TlsAlertDescription.lsghb, StringUtil.Format("Invalid {0} message.", "Certificate"));
                byte[] array = new byte[num2];
                Array.Copy(p0, num + 3, array, 0, num2);
                certificates.Add(new ArraySlice<byte>(array));
                num += 3 + num2;
            }
        }

        public izeuw(CertificateChain p0, TlsParameters p1)
            : base(HandshakeType.Certificate)
        {
            certificates = new List<ArraySlice<byte>>();
            // A null chain, or one without a leaf, leaves the list empty, so ihbac is 7.
            if (p0 != null && p0.LeafCertificate != null)
            {
                using (msefr chainEncoder = new msefr())
                {
                    using (ArraySlice<CertificateEntry>.krvfz enumerator = 
                        chainEncoder.ctgxh(p0, p1.qulqu)
                        .GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            CertificateEntry current = enumerator.Current;
                            certificates.Add(current.Certificate);
                        }
                    }
                }
            }
            // Each entry counts its 3-byte prefix, which matches what soemo writes.
            certificatesLength = 0;
            for (int i = 0; i < certificates.Count; i++)
                certificatesLength += 3 + certificates[i].Count;
        }
    }
}
