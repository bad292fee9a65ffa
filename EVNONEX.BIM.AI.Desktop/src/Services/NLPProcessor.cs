using System.Globalization;
using System.Text.RegularExpressions;

namespace EVNONEX.BIM.AI.Desktop.Services;

/// <summary>
/// Rule-based text processing for the intelligence engine: query tokens, keywords, figures and
/// "Label: value" entities. Words are lower-cased runs of letters and digits, inner hyphens kept.
/// </summary>
internal class NLPProcessor
{
    private static readonly Regex WordPattern = new(@"[\p{L}\p{N}]+(?:-[\p{L}\p{N}]+)*", RegexOptions.Compiled);

    private static readonly HashSet<string> StopWords = new()
    {
        "about", "after", "an", "and", "any", "are", "as", "at", "be", "been", "but", "by", "can", "could",
        "do", "does", "for", "from", "had", "has", "have", "how", "if", "in", "into", "is", "it", "its",
        "may", "must", "no", "not", "of", "on", "or", "our", "shall", "should", "so", "than", "that", "the",
        "their", "then", "there", "these", "this", "those", "to", "was", "we", "were", "what", "when",
        "where", "which", "who", "why", "will", "with", "would", "you", "your"
    };

    /// <summary>
    /// A figure with optional thousands separators and decimals, e.g. "12,500" or "4.5".
    /// </summary>
    private const string Figure = @"(\d[\d,]*(?:\.\d+)?)";

    private static readonly Regex AreaPattern = new(
        Figure + @"\s*(?:m2|m²|sq\.?\s?m|square\s+metres?)(?![\p{L}\p{N}])", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private static readonly Regex StoreysPattern = new(
        @"(\d+)[\s-]*(?:storeys?|floors|levels)(?!\p{L})", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// The currency symbols and codes of the seven supported countries, or the word budget,
    /// followed by the figure and an optional "million" or "m".
    /// </summary>
    private static readonly Regex BudgetPattern = new(
        @"(?:(?<!\p{L})(?:GBP|SGD|MYR|JPY|THB|CNY|BND|RM|S\$|B\$)|[£¥฿]|\bbudget\b[\s:=-]*)\s*" + Figure + @"\s*(million|m)?(?![\p{L}\p{N}])",
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private static readonly Regex EntityPattern = new(
        @"^[ \t]*(\p{L}+(?:[ \t]+\p{L}+)*)[ \t]*:[ \t]*(.*?)\s*$", RegexOptions.Compiled | RegexOptions.Multiline);

    /// <summary>
    /// Each meaningful word of the query once, in order; stop words and one-letter words are
    /// dropped, so no token is empty.
    /// </summary>
    public List<string> Tokenise(string text) => Words(text).Distinct().ToList();

    /// <summary>
    /// Words of three letters or more that are not plain numbers, most frequent first (ties keep
    /// the order first seen), at most 20.
    /// </summary>
    public List<string> ExtractKeywords(string text)
    {
        return Words(text)
            .Where(w => w.Length >= 3 && !w.All(char.IsDigit))
            .GroupBy(w => w)
            .OrderByDescending(g => g.Count())
            .Take(20)
            .Select(g => g.Key)
            .ToList();
    }

    /// <summary>
    /// The floor area ("area"), storeys ("storeys") and budget ("budget") found in the text, each
    /// as a plain invariant number string; a key is absent when its figure is not found.
    /// </summary>
    public Dictionary<string, string> ExtractNumbers(string text)
    {
        var numbers = new Dictionary<string, string>();

        var area = AreaPattern.Match(text);
        if (area.Success) numbers["area"] = Plain(area.Groups[1].Value, 1);

        var storeys = StoreysPattern.Match(text);
        if (storeys.Success) numbers["storeys"] = Plain(storeys.Groups[1].Value, 1);

        var budget = BudgetPattern.Match(text);
        if (budget.Success) numbers["budget"] = Plain(budget.Groups[1].Value, budget.Groups[2].Success ? 1_000_000 : 1);

        return numbers;
    }

    /// <summary>
    /// "Label: value" lines; project or project name, client, location (also site and address) and
    /// city are fixed keys, any other one-word label is kept under its lower-cased name. The first
    /// occurrence of a key wins.
    /// </summary>
    public Dictionary<string, string> ExtractEntities(string text)
    {
        var entities = new Dictionary<string, string>();
        foreach (Match m in EntityPattern.Matches(text))
        {
            var label = Regex.Replace(m.Groups[1].Value, @"\s+", " ").ToLowerInvariant();
            var value = m.Groups[2].Value.Trim();
            var key = label switch
            {
                "project" or "project name" => "project",
                "location" or "site" or "address" => "location",
                _ => label.Contains(' ') ? null : label
            };
            if (key != null && value.Length > 0) entities.TryAdd(key, value);
        }
        return entities;
    }

    private static IEnumerable<string> Words(string text) =>
        WordPattern.Matches(text.ToLowerInvariant())
            .Select(m => m.Value)
            .Where(w => w.Length > 1 && !StopWords.Contains(w));

    private static string Plain(string figure, double multiplier) =>
        (double.Parse(figure.Replace(",", ""), CultureInfo.InvariantCulture) * multiplier).ToString("0.##", CultureInfo.InvariantCulture);
}
