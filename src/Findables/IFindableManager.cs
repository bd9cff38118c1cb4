using UnityEngine;

namespace Scaffold.Findables {
    /// <summary>
    /// Looks up objects by string id. Scene objects and global ScriptableObjects are kept in
    /// separate lookups.
    /// </summary>
    public interface IFindableManager {
		GameObject GetGameObject(string id);
		/// <summary>
		/// The constraint is class, not Component, so T can be an interface.
		/// </summary>
		T GetComponent<T>(string id) where T : class;

		ScriptableObject GetGlobal(string id);
		T GetGlobal<T>(string id) where T : ScriptableObject;


		// These are internal as the Findable itself does the registering/unregistering.
		internal void Register(Findable findable);
		internal void Unregister(Findable findable);
    }
}
