/// <summary>
/// Holds an id, a text and a correctness flag as private auto-properties.
/// </summary>
public class Answer2 {
	private int id { get; set; }
	private string text { get; set; }
	private bool is_correct { get; set;}
}
