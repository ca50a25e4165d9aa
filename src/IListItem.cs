/// <summary>
/// A row of a ListItemAdapter: told which item it shows, hides and releases.
/// </summary>
public interface IListItem
{
	void OnItemShow(int index, object item, ListItemAdapter adapter);
	void OnItemHide(int index, object item, ListItemAdapter adapter);
	void OnItemRelease(int index, object item, ListItemAdapter adapter);
}
