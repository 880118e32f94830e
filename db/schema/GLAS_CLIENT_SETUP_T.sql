-- GLAS clients: only the columns the Web API token sign-in reads
-- (CalvoVio/OAuth/OAuthCustomeTokenProvider -> CommonParamsGLASService.GetClientIdForLoggedInUser).
create table glas_client_setup_t (
    org_id           numeric,
    client_code      numeric,
    mapped_username  varchar
);
