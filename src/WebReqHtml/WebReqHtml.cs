/*
 * Handler signature called when a read has finished, receiving the data read as a byte array.
 */
namespace WebReqHtml
{
    public delegate void ReadDataComplectedEventHandler(byte[] data);
}
