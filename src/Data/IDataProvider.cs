/*
 * Stores typed Item records by string id. Add inserts a record, and the Get overloads fetch one
 * record, several records, a filtered list or the whole dictionary. Reset, Reset<T> and RestAsync
 * reload records from a resource provider under a text-file path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenratro.Resource;

namespace Fenratro.Data
{
	public interface IDataProvider
	{
		void Add<T>(T item) where T : Item;
		
		T Get<T>(string id) where T : Item;

		List<T> Get<T>(params string[] id) where T : Item;
		
		List<T> Get<T>(System.Func<T, bool> filter) where T : Item;
		
		Dictionary<string, T> Get<T>() where T : Item;

		void Reset(IResourceProvider resource, string path = "Config/TextFiles/");

		void Reset<T>(IResourceProvider resource, string path = "Config/TextFiles/") where T : Item;
		
		Task RestAsync(IResourceProvider resource, string path = "Config/TextFiles/");
	}
}
