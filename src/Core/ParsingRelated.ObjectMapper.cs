namespace ParsingRelated.ObjectMapper
{
}
