[Option]
ICBody = NY6C720A
Client = Quaneno
