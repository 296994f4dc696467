/*
 * Lets a component push an integer progress value to its implementer.
 */
namespace VelviTra
{
    public interface IProgress
    {
        void ShowProgress(int value);
    }
}
