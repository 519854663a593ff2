public enum IWWW2_HttpMethod {
    AUTO,
    GET,
    POST,
    PUT,
    DELETE
}
