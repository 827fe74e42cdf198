using System.Collections.Generic;

namespace MelriRia {
    // A component of an item-selection bonus that turns the bonus score into the strip of picks
    public interface IResultGeneretorComponent {
        List<BonusResultEntry> generate(int bonusScore);
    }
}
