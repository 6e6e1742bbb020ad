using UnityEngine;

/// <summary>
/// Keeps the menu's page index (0 to 2, opening on the middle page 1) for the arrow buttons and
/// posts OnDragNextPage / OnDragPreviousPage with the new index; ManageUI plays each page's intro
/// and hides the arrow at an end.
/// </summary>
public class PageControl : MonoBehaviour
{
    public int currentPage = 1;
    private const int LAST_PAGE = 2;

    public void NextPage()
    {
        if (currentPage < LAST_PAGE)
        {
            currentPage++;
            this.PostEvent(EvenID.OnDragNextPage, currentPage);
        }
    }

    public void PreviousPage()
    {
        if (currentPage > 0)
        {
            currentPage--;
            this.PostEvent(EvenID.OnDragPreviousPage, currentPage);
        }
    }
}
