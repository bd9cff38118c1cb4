/*
 * Caches a reference found through Services.Get on first Ref access or implicit conversion; HasRef
 * and WeakRef only look at the cache, and Release empties it.
 */
namespace Scaffold
{
    public struct ServiceRef<T> where T : class
    {
        private T m_Service;

        public bool HasRef => m_Service != null;

        /// <summary>
        /// A null lookup result isn't cached, so each access retries; being a struct, each copy
        /// keeps its own cache.
        /// </summary>
        public T Ref => m_Service ?? (m_Service = Services.Get<T>(false));
        public T WeakRef => m_Service;

        public void Release() => m_Service = default;
        
        public static implicit operator T(ServiceRef<T> serviceRef) =>  serviceRef.Ref;
    }
}
