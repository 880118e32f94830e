-- IP whitelist / rate limit per API route (001 RestApiHandler.CheckForWhileListIPAndRateLimit; no row = open).
create table sm_api_ip_whitelist_t (
    api_url     varchar,
    ip_address  varchar,
    rate_limit  numeric
);
