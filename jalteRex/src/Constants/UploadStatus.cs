/*
 * Stages of a file's upload: not yet sent, in progress, done.
 */
namespace jalteRex.Constants
{
    public enum UploadStatus
    {
        Outstanding,
        Uploading,
        Uploaded
    }
}
