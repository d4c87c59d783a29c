/*
 * Synchronous contract offering a bool test on an int, Receive and Send over a byte buffer, a
 * settable Timeout and Close.
 */
namespace pririvia
{
    internal interface gjvnh
    {
        bool hzjzc(int p0);
        int Receive(byte[] buffer, int offset, int count);
        int Send(byte[] buffer, int offset, int count);
        int Timeout
        {
            get; 
            set; 
        }
        void Close();
    }
}
