-- Reserve words / settings by name (001 CacheManager.GetReserveWord; the master layout's SiteMasterDataModel
-- reads many of them and fails when one is missing).
create table sm_application_config_t (
    config_name   varchar,
    config_value  varchar
);
