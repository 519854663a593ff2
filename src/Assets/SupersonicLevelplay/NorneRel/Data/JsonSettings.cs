using JsonFx.Json;

namespace NorneRel.Utilities
{
    public static class JsonSettings
    {
        public static JsonReaderSettings readerSettings = new JsonReaderSettings();
        public static JsonWriterSettings writerSettings = new JsonWriterSettings();
    }
}
