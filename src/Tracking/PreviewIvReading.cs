/*
 * Holds one reading as an immutable record: a list of values, a total and a species name.
 */
using System.Collections.Generic;

namespace SelvaTor.Tracking;

/// <summary>
/// Total is stored as given, not computed from Ivs; record equality compares the Ivs list by
/// reference, not by its contents.
/// </summary>
internal sealed record PreviewIvReading(IReadOnlyList<int> Ivs, int Total, string Species);
