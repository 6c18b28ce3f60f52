-- Only the rows a first login needs: one project, the admin user in table users (rights 1 = full,
-- 4 = none) who may see project 1, one equipment priority (CSProject.GetDefaultPriority
-- refuses to go on without one), and the first level name of the room function structure and of
-- the item groups (RoomBuilder and ArticleBuilder refuse to work without them).
INSERT INTO project (id, name, constructor) VALUES (1, 'Project 1', '');
SELECT setval('project_id_seq', 1);

INSERT INTO users (username, first_name, last_name, email,
                   administrator_rights, room_rights, equipment_rights, tender_rights, room_surface_treatment_rights,
                   tdb_rights, consignation_rights, its_rights, condition_rights, modelstore_rights)
VALUES ('galtenix_admin', 'galteNix', 'Administrator', '', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

INSERT INTO user_project_map (username, project_id) VALUES ('galtenix_admin', 1);

INSERT INTO article_room_priority (priority) VALUES ('1');

-- The project's area unit: "SF" is square feet, an empty value square meters (the Revit options read it).
INSERT INTO preferences (name, value) VALUES ('area-unit', '');
-- The report server (AppData.ReportServerName; port 8180): the stand-in stubs/ReportServer on this machine.
INSERT INTO preferences (name, value) VALUES ('report-server', 'http://localhost');
-- The built-in reports whose option dialog the client opens by id (JrxmlReportManager.RunReportShowDialog reads the
-- report's row; its RunReport of a built-in report reads none): room levels, room data sheet, template data sheet, room
-- equipment, article levels, template equipment. Built-in reports are listed in the report tree only under a built-in folder.
INSERT INTO report (report_id, name, built_in) VALUES (3, 'Room levels', true), (4, 'Room data sheet', true),
    (5, 'Template data sheet', true), (7, 'Room equipment', true), (9, 'Article levels', true), (25, 'Template equipment', true);
SELECT setval('report_report_id_seq', 25);
-- The database's language (AppControl.CheckLanguage reports a value it does not know, an empty one too, as
-- unsupported) and the default currency (OfferedArticle.Save makes no offered article without it).
INSERT INTO preferences (name, value) VALUES ('language', 'en'), ('default-currency', 'NOK');
-- The default currency's row (AppData.Currencies lists the table: the offered article's currency box); its rate 1,
-- as value_to_base_currency takes a currency without a row.
INSERT INTO currency (name, rate) VALUES ('NOK', 1);
-- The depth down to which a room level's number is part of its rooms' numbers (functions.sql's room number takes 2
-- when it is unset); RoomLevelTreeWindow.RenameLevel warns and reloads the sub levels when such a level is renumbered.
INSERT INTO preferences (name, value) VALUES ('func_no_room_level_depth', '2');
-- The prefix of an offered article's alternative number (OfferedArticle.AddAlternative: 'A' and the count, A2; it shows
-- an error box on each alternative when the preference is unset).
INSERT INTO preferences (name, value) VALUES ('default-alternative-prefix', 'A');

INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 1, 1);
INSERT INTO article_func_structure_name (level_id, name, no) VALUES (0, 'Group', 0);
