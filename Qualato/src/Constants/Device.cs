/*
 * Names the client platform; Login and RefreshToken send it as its name, such as "Android".
 */
namespace Qualato.Constants
{
    public enum Device
    {
        Android, Ios
    }
}
