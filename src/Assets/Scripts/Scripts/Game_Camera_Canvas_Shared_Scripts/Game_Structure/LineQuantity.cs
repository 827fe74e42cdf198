namespace MelriRia
{
    public enum LineQuantity
    {
        ONE = 1,
        FIVE = 5,
        NINE = 9,
        TEN = 10,
        FIFTEEN = 15,
        TWENTY = 20,
        TWENTY_FIVE = 25,
        TWENTY_SEVEN = 27,
        THIRTY = 30,
        FORTY = 40,
        FIFTY = 50
    }
}
