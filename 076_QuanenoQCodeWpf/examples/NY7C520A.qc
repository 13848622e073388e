[Option]
ICBody = NY7C520A
Client = Quaneno
