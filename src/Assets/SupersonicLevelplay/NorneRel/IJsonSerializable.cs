public interface IJsonSerializable {
    string ToJson ();
}
