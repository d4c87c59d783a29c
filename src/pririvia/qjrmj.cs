/*
 * Builds and parses the handshake message that asks the client for a certificate. One constructor
 * fills it from trusted authority names and a protocol version for sending, and the size property
 * and write method then lay it out after four header bytes written by the base class. The layout
 * is a type list counted by one byte, an optional algorithm list counted by two bytes, then a
 * two-byte-counted list of names, each name carrying its own two-byte length. The other
 * constructor reads the same layout from a buffer range and throws a TlsException when any count
 * runs past that range.
 */
using System;
using System.Collections.Generic;
using Rebex.Security.Certificates;

namespace pririvia {
    class qjrmj: yjfte {
        byte[] certificateTypes;
        ushort[] signatureAlgorithms;
        DistinguishedName[] distinguishedNames;

        public DistinguishedName[] hoool {
            get { return distinguishedNames; }
        }

        public override int ihbac {
            get {
                // Starts at 4 for the header bytes the base write fills. For example, two types,
                // six algorithms and one 50-byte name give 4 + 3 + 14 + 2 + 52 = 75.
                int length = 4;
                length += 1 + certificateTypes.Length;
                if (signatureAlgorithms != null)
                    length += 2 + signatureAlgorithms.Length * 2;
                length += 2;
                for ( int i = 0; i < distinguishedNames.Length; i++ )
                    length += distinguishedNames[i].ToArray().Length + 2;
                return length;
            }
        }

        public override void soemo(byte[] p0, int p1) {
            base.soemo(p0, p1);

            // The base write owns the first four bytes, so the body starts after them.
            p1 += 4;

            p0[p1] = (byte) certificateTypes.Length;
            p1++;
            certificateTypes.CopyTo(p0, p1);
            p1 += certificateTypes.Length;

            if (signatureAlgorithms != null) {
                int count = signatureAlgorithms.Length * 2;

                // Lengths and algorithm codes are written high byte first.
                p0[p1] = (byte) ((count >> 8) & 0xff);
                p0[p1 + 1] = (byte) (count & 0xff);
                p1 += 2;

                for (int i = 0; i < signatureAlgorithms.Length; i++) {
                    p0[p1] = (byte) (signatureAlgorithms[i] >> 8);
                    p0[p1 + 1] = (byte) (signatureAlgorithms[i] & 0xff);
                    p1 += 2;
                }
            }

            // Reserves two bytes for the total name-list length, which is only known after the
            // loop and is filled in at the end.
            p1 += 2;
            int pos = p1;

            for (int i = 0; i < distinguishedNames.Length; i++) {
                byte[] buff = distinguishedNames[i].ToArray();

                p0[p1] = (byte) ((buff.Length >> 8) & 0xff);
                p0[p1 + 1] = (byte) (buff.Length & 0xff);
                p1 += 2;

                buff.CopyTo(p0, p1);
                p1 += buff.Length;
            }

            // The total counts each name together with its two-byte prefix, so names of 10 and 20
            // bytes give 12 + 22 = 34.
            p1 -= pos;
            p0[pos - 2] = (byte) ((p1 >> 8) & 0xff);
            p0[pos - 1] = (byte) (p1 & 0xff);
        }

        public qjrmj(DistinguishedName[] names, Rebex.Net.TlsProtocol p1)
            : base(Rebex.Net.HandshakeType.CertificateRequest) {

            distinguishedNames = names;
            certificateTypes = new byte[] { 1, 2 };

            // Only versions at or above 0x0303 get the algorithm list. The reading constructor
            // must be given the same version, or every later field is read from the wrong offset.
            if ((int) p1 >= 0x0303) {
                signatureAlgorithms = new ushort[]{
                    0x0101,
                    0x0201,
                    0x0401,
                    0x0501,
                    0x0601,
                    0x0202};
            }
        }

        public qjrmj(byte[] p0, int p1, int p2, Rebex.Net.TlsProtocol p3)
            : base(Rebex.Net.HandshakeType.CertificateRequest) {
            // p1 and p2 are the start and length of the message in p0. Every check compares
            // against their sum, so no read goes past the range.
            int pos = p1 + 4;

            if (p1 + p2 < pos + 1)
                throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

            int count = p0[pos];
            pos++;

            if (p1 + p2 < pos + count)
                throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

            certificateTypes = new byte[count];
            Array.Copy(p0, pos, certificateTypes, 0, count);
            pos += count;

            if ((int) p3 >= 0x0303) {
                if (p1 + p2 < pos + 2)
                    throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

                count = p0[pos] * 256 + p0[pos + 1];
                pos += 2;

                // Each algorithm takes two bytes, so an odd count is rejected.
                if (p1 + p2 < pos + count || ((count & 1) != 0))
                    throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

                count = count / 2;
                signatureAlgorithms = new ushort[count];

                for (int i = 0; i < count; i++) {
                    signatureAlgorithms[i] = ((ushort) (p0[pos] * 256 + p0[pos + 1]));
                    pos += 2;
                }
            }

            if (p1 + p2 < pos + 2)
                throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

            count = p0[pos] * 256 + p0[pos + 1];
            pos += 2;
            int end = pos + count;
            List<DistinguishedName> outlist = new List<DistinguishedName>();

            // Names are read until the declared list length is used up. A zero length leaves an
            // empty array.
            while (pos < end) {
                if (p1 + p2 < pos + 2)
                    throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

                count = p0[pos] * 256 + p0[pos + 1];

                if (p1 + p2 < pos + 2 + count)
                    throw new Rebex.Net.TlsException(TlsAlertDescription.qlsaz, StringUtil.Format("Invalid {0} message.", "CertificateRequest"));

                byte[] dn = new byte[count];
                Array.Copy(p0, pos + 2, dn, 0, count);
                DistinguishedName distinguishedName = new DistinguishedName(dn);
                outlist.Add(distinguishedName);
                pos += 2 + count;
            }

            distinguishedNames = outlist.ToArray();
        }
    }
}
