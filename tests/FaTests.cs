using Xunit;

public class FaTests
{
    [Fact]
    public void JoinedWordTakesItsPresentationFormsInVisualOrder()
    {
        // sin initial, lam medial, alef final, then mim isolated since alef does not join the next letter
        Assert.Equal("\uFEE1\uFE8E\uFEE0\uFEB3", "سلام".faConvert());
        // Persian letters: gaf initial, yeh and keheh medial, zain final
        Assert.Equal("\uFEB0\uFB91\uFBFF\uFB94", Fa.faConvert("گیکز"));
    }

    [Fact]
    public void DigitsAndLatinRunsKeepTheirReadingOrderInsidePersianText()
    {
        Assert.Equal("\uFE8D\uFEA9 15 \uFEAF\uFE8D", Fa.faConvert("از 15 دا"));
        Assert.Equal("\uFEAF\uFE8D abc 123", Fa.faConvert("abc 123 از"));
        Assert.Equal("abc 123", "abc 123".faConvert());
    }
}
