using Rebex.Net;

namespace pririvia
{
    internal interface qijcb
    {
        string weoko
        {
            get; 
        }
        SshHostKeyAlgorithm ljxne
        {
            get; 
        }
        int eggon
        {
            get; 
        }
        Rebex.Security.Certificates.Certificate iarhl
        {
            get; 
        }
        SshFingerprint rgdeq
        {
            get; 
        }
        byte[] kqagi(byte[] p0, string p1, bool p2);
        byte[] ppkfq();
        byte[] gdwzy(string p0);
        bool plcvv
        {
            get; 
        }
    }
}
