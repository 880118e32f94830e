-- General Parameters: application 12, which the reserve word
-- GENERAL_PARAMETER_APP_ID names (CacheManager.GetReserveWord; ProjectGlobalValues.GlobalParameterAppId and
-- SiteMasterDataModel.GeneralParameterAppId read it). Its routes (SystemParameters, Setups) have no pages;
-- TaskRegister and Ticketing add their menus under it in their own files.
select pg_temp.seed_app(12, 'General Parameters', 'GP');
update sm_application_config_t set config_value = '12' where config_name = 'GENERAL_PARAMETER_APP_ID';
