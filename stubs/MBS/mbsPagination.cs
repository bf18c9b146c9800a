// Stand-in for the MBS pagination bar: page tabs and back / continue buttons that raise its delegates.
using System;
using UnityEngine;

namespace MBS
{
	public class mbsPagination : MonoBehaviour
	{
		public bool show_back_button = true, show_continue_button = true;
		public Action<int> onClickedPage;
		public Action onClickedBack, onClickedContinue;
		public int pages, current_page;

		public void __createTabs(int pages) { this.pages = pages; }

		public void OnPageSelected(int page)
		{
			current_page = page;
			if (onClickedPage != null) onClickedPage(page);
		}

		public void OnBackClicked() { if (show_back_button && onClickedBack != null) onClickedBack(); }
		public void OnContinueClicked() { if (show_continue_button && onClickedContinue != null) onClickedContinue(); }
	}
}
