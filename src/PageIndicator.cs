/*
 * Builds a row of indicator sprites from a prefab and marks one as current. init lays out white
 * copies centred on the prefab's position, and moveToPage sets the chosen indicator black and
 * every other one white.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
    const string WHITE = "PromoSelectionItem_indicator_white";
    const string BLACK = "PromoSelectionItem_indicator_black";

    public tk2dSprite _indicatorPrefab;
    tk2dSprite[] _indicators;

    public void init(int numOfPages)
    {
        // Creates numOfPages + 1 sprites, so passing 3 yields 4 indicators.
        _indicators = new tk2dSprite[numOfPages + 1];

        for (int i = 0; i < _indicators.Length; ++i)
        {
            _indicators[i] = Instantiate(_indicatorPrefab);
            _indicators[i].gameObject.transform.parent = gameObject.transform;
            // With sprite width w and numOfPages 3, the four sprites sit at -1.5w, -0.5w, 0.5w and
            // 1.5w from the prefab's x.
            _indicators[i].gameObject.transform.localPosition = new Vector3(
                _indicatorPrefab.transform.localPosition.x - _indicatorPrefab.GetBounds().size.x * numOfPages / 2 + _indicatorPrefab.GetBounds().size.x * i,
                _indicatorPrefab.transform.localPosition.y,
                _indicatorPrefab.transform.localPosition.z
                );

            _indicators[i].gameObject.SetActive(true);
            bool spriteSet = _indicators[i].SetSprite(WHITE);
        }
    }

    public void moveToPage(int pageIndex)
    {
        // pageIndex must be between 0 and numOfPages inclusive, and init must have run first.
        bool blackSet = _indicators[pageIndex].SetSprite(BLACK);
        for (int i = 0; i < _indicators.Length; ++i)
        {
            if (pageIndex != i)
            {
                bool whiteSet = _indicators[i].SetSprite(WHITE);
            }
        }
    }
}
