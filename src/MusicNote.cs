/// <summary>
/// Immutable pairing of a note name with the name of its audio file.
/// </summary>
public class MusicNote {
	private readonly string _name;
	private readonly string _audioFile;
	
	public MusicNote(string name, string audioFile) {
		_name = name;
		_audioFile = audioFile;
	}
	
	public string Name {
		get { return _name; }
	}
	
	public string audioFile{
		get { return _audioFile; }
	}
}
