-- Only the rows a first login needs: one project, the admin user in table users (rights 1 = full,
-- 4 = none) who may see project 1, and one equipment priority (CSProject.GetDefaultPriority
-- refuses to go on without one).
INSERT INTO project (id, name, constructor) VALUES (1, 'Project 1', '');
SELECT setval('project_id_seq', 1);

INSERT INTO users (username, first_name, last_name, email,
                   administrator_rights, room_rights, equipment_rights, tender_rights, room_surface_treatment_rights,
                   tdb_rights, consignation_rights, its_rights, condition_rights, modelstore_rights)
VALUES ('galtenix_admin', 'galteNix', 'Administrator', '', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

INSERT INTO user_project_map (username, project_id) VALUES ('galtenix_admin', 1);

INSERT INTO article_room_priority (priority) VALUES ('1');
