/*
 * Abstract base whose subclasses each supply an integer identifier through __ID.
 */
namespace Client
{
    public abstract class BaseToSC
    {
        public abstract int __ID();
        protected BaseToSC()
        {
        }
    }
}
